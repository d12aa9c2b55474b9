/*
 * Fills an enemy's name and resistance widgets from its master data. Awake finds the child
 * components once by name, and SetData writes only to those that were found, skipping any that are
 * missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared {
	public class EnemyUnitAssignment : MonoBehaviour {

		Text _nameText;
		Text _tribeText;
		EnemyResistance _enemyResistance;

		void Awake() {
			_nameText = FindTextComponent("EnemyNameText");
			_tribeText = FindTextComponent("EnemyTribeText");

			GameObject resistanceGO = transform.FindDeep("EnemyResistance", true);
			if (resistanceGO != null) {
				_enemyResistance = resistanceGO.GetComponent<EnemyResistance>();
			}
		}

		Text FindTextComponent(string goName) {
			GameObject go = transform.FindDeep(goName);
			if (go == null) {
				return null;
			}

			return go.GetComponent<Text>();
		}

		/// <summary>
		/// 敵Unitのパラメータを設定
		/// </summary>
		public void SetData(Jalriren.VO.EnemyUnitMasterVO master) {
			// The name text is null when Awake found no EnemyNameText child.
			if (_nameText != null) {
				_nameText.text = master.name;
			}

			if (_enemyResistance != null) {
				_enemyResistance.Initialize(master);
			}
		}
	}
}
