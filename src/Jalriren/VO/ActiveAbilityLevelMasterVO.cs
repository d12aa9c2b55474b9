/*
 * Pairs an ability level with the experience that is used up to advance from that level to the
 * next.
 */
using System;
using UnityEngine;

namespace Jalriren.VO
{
	[Serializable()]
	public class ActiveAbilityLevelMasterVO
	{
		public int level;
		public int required_exp;
	}
}
