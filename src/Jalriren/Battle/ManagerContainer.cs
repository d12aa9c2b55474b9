/*
 * Holds references to the battle's UI, unit, background and effect managers, so other code can
 * reach all four through one component.
 */
using UnityEngine;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.Battle.UI;
using Jalriren.Battle.Unit;

namespace Jalriren.Battle {
	public class ManagerContainer : MonoBehaviour {
		public Jalriren.Battle.UI.BattleUIManager uiManager;
		public Jalriren.Battle.Unit.BattleUnitManager unitManager;
		public BackgroundField backGround;
		public BattleEffectManager effectManager;
	}
}
