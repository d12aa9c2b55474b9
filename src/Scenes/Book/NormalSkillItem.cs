/*
 * Table cell that shows one skill's icon plus one kind icon for each equipment type listed for
 * that skill.
 */
using Jalriren.UI;
using Scenes.Shared;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Book
{
	public class NormalSkillItem : TableViewCell<NormalSkillItemData>
	{
		[SerializeField] private SkillInfo _skillIcon;
		[SerializeField] private UnitKindIcon _baseWeaponkindIcon;
		[SerializeField] private Transform _weaponKindIconParent;
		[SerializeField] private Text _weaponKindText;

		public override void UpdateContent(NormalSkillItemData data)
		{
			//スキルアイコン
			_skillIcon.Set(data._skillVO);
			// Old kind icons are removed and the label is shown again first, so a reused cell does
			// not keep the previous skill's state; an entry of "99" hides the label and adds no
			// icon.
			_weaponKindIconParent.DestroyAllChild();
			_weaponKindText.gameObject.SetActive(true);
			foreach(var a in data._skillVO.equipment_type)
			{
				if(a == "99")
				{
					_weaponKindText.gameObject.SetActive(false);
					continue;
				}

				var kindIcon = Instantiate(_baseWeaponkindIcon, _weaponKindIconParent);
				kindIcon.Set(a);
				kindIcon.gameObject.SetActive(true);
			}
		}
	}
}
