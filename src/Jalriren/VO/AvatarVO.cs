/*
 * Holds a player's avatar instance and its stats; master is looked up by avatar_code on every
 * access, with no caching.
 */
using System;
namespace Jalriren.VO
{
	[Serializable()]
	public class AvatarVO
	{
		public int id;
		public int avatar_code;
		public int appearance_code;
		public int level;
		public int power;
		public int physical_offence;
		public int physical_defence;
		public int magical_offence;
		public int magical_defence;
		public int hp;
		public int mp;
		public int mind;
		public int agility;
		public int double_ratio;

		public AvatarMasterVO master { get { return MasterVO.Instance.AvatarMasterDic[avatar_code]; } }
	}
}
