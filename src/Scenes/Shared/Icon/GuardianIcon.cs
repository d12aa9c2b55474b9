/*
 * Shows a guardian's role either as a status role icon or as an attribute-resistance icon, each
 * with an optional role name. The two setters exclude each other: each enables its own icon and
 * hides the other's, so the last call decides which one is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shared.Icon
{
	public class GuardianIcon : MonoBehaviour
	{
		[SerializeField] private AttrIcon _attrIcon;

		[SerializeField] private RawImage _roleIcon;
		[SerializeField] private Text _roleName;

		public void SetStatusGuardianRole(StatusVO.KIND guardianStatusKind)
		{
			var asset = App.uiAssets;

			// テキストラベル
			if (_roleName != null)
			{
				_roleName.text = StatusVO.GetStatusGuardianRoleLabel(guardianStatusKind);
			}

			// ロールアイコン
			switch (guardianStatusKind)
			{
			case StatusVO.KIND.HP:
				_roleIcon.texture = Jalriren.Core.App.uiAssets.guardianHpIcon;
				break;

			case StatusVO.KIND.PHYSICAL_OFFENCE:
				_roleIcon.texture = Jalriren.Core.App.uiAssets.guardianAttackIcon;
				break;

			case StatusVO.KIND.PHYSICAL_DEFENCE:
				_roleIcon.texture = Jalriren.Core.App.uiAssets.guardianDefenceIcon;
				break;

			case StatusVO.KIND.MAGICAL_OFFENCE:
				_roleIcon.texture = Jalriren.Core.App.uiAssets.guardianMAttackIcon;
				break;

			case StatusVO.KIND.MAGICAL_DEFENCE:
				_roleIcon.texture = Jalriren.Core.App.uiAssets.guardianMDefenceIcon;
				break;
			}

			_roleIcon.gameObject.SetActive(true);
			_attrIcon.gameObject.SetActive(false);
		}

		public void SetAttrRegistGuardianRole(StatusVO.ATTR_REGIST_KIND guardianAttrRegistKind)
		{
			var asset = App.uiAssets;

			// テキストラベル
			if (_roleName != null)
			{
				_roleName.text = StatusVO.GetAttrRegistGuardianRoleLabel(guardianAttrRegistKind);
			}

			// ロールアイコン
			switch (guardianAttrRegistKind)
			{
			case StatusVO.ATTR_REGIST_KIND.PHYSICAL:
				_attrIcon.Set(GameInfoVO.ATTR.CUT);
				break;

			case StatusVO.ATTR_REGIST_KIND.FIRE:
				_attrIcon.Set(GameInfoVO.ATTR.FIRE);
				break;

			case StatusVO.ATTR_REGIST_KIND.WATER:
				_attrIcon.Set(GameInfoVO.ATTR.WATER);
				break;

			case StatusVO.ATTR_REGIST_KIND.WIND:
				_attrIcon.Set(GameInfoVO.ATTR.WIND);
				break;

			case StatusVO.ATTR_REGIST_KIND.LIGHT:
				_attrIcon.Set(GameInfoVO.ATTR.HOLY);
				break;

			case StatusVO.ATTR_REGIST_KIND.DARK:
				_attrIcon.Set(GameInfoVO.ATTR.CURSE);
				break;
			}

			// As with the status setter, an unlisted kind keeps the previous attribute, but the
			// icon is still shown.
			_attrIcon.gameObject.SetActive(true);
			_roleIcon.gameObject.SetActive(false);
		}

	}
}
