/*
 * Wraps the inherited UnitIcon initializer, passing the fixed values 0, -1, -1 and false after the
 * unit.
 */
using UnityEngine;
using Jalriren.VO;

namespace Scenes.Shared.Icon
{
	public class AchieveBookUnitIcon : UnitIcon
	{
		public void Initialize(UnitVO unitVO)
		{
			Initialize(unitVO, 0, -1, -1, false);
		}
	}
}
