/*
 * Fills an enemy detail dialog from an EnemyUnitMasterVO: the name, the icon and the attribute
 * resistance display. An attribute barrier icon is added, and its parent object is shown only when
 * the barrier kind is non-zero.
 */
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class EnemyInfoDialog : DialogBase
	{
		[SerializeField]
		private AttrRegistDisplay _attrRegistDisplay;

		[SerializeField]
		private EnemyIcon _enemyIcon;

		[SerializeField]
		private Text _enemyNameText;

		[SerializeField]
		private AttrIcon _attrIcon;

		public void Initialize(EnemyUnitMasterVO enemyMaster)
		{
			this._enemyNameText.text = enemyMaster.name;
			this._enemyIcon.Set(enemyMaster, 1);
			this._attrRegistDisplay.SetData(enemyMaster);
			// Zero means no barrier. Any other value is cast straight to GameInfoVO.ATTR, so the
			// values must line up with that enum.
			if (enemyMaster.attribute_barrier_kind != 0)
			{
				this._attrIcon.Set((GameInfoVO.ATTR)enemyMaster.attribute_barrier_kind);
				// Toggles the parent so the icon and its surrounding frame show or hide together.
				this._attrIcon.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				this._attrIcon.transform.parent.gameObject.SetActive(false);
			}
		}
	}
}
