/*
 * Pairs a garden object kind with its limit value.
 */
using System;


namespace Jalriren.VO
{
	[Serializable]
	public class GardenObjectKindMasterVO
	{
		public int    kind;
		public int    limit;
	}
}
