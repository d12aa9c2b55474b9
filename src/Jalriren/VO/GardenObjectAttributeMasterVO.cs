/*
 * Status values for one garden object attribute, keyed by code.
 */
using System;
using UniRx;

namespace Jalriren.VO
{
	[Serializable]
    public class GardenObjectAttributeMasterVO : StatusVO
    {
		public string code;
    }
}
