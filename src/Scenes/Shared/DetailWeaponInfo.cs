/*
 * Extends the basic weapon display with a status list, an attached active skill and its bonus
 * values, and the equip restriction shown as unit kind icons and a text label. Set first fills the
 * icon and name through the base class. It then shows attribute-based stats or the item
 * description, depending on whether the attribute group exists. Last, it builds the skill panel
 * and the restriction display, and both helpers read the same per-level attribute entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UniLinq;

using Jalriren.Extensions;
using Jalriren.VO;

namespace Scenes.Shared
{
	public class DetailWeaponInfo : WeaponInfo
	{
		[SerializeField] private GameObject _requiredUnitKindIconPrefab;
		[SerializeField] private Text _requireText;
		[SerializeField] private StatusListItemCreater _statusList;
		[SerializeField] private GameObject _skillInfoPrefab;

        /// <summary>
        /// level indexes the attribute group's per-level entries; a non-null diffStatus makes the
        /// list show differences against it.
        /// </summary>
        public void Set(WeaponMasterVO master, bool ministryWeaponName = false, StatusVO diffStatus = null, int level = 1)
        {
            base.Set(master, ministryWeaponName);
			if (MasterVO.Instance.WeaponAttributeMasterDic.ContainsKey(master.weapon_attribute_group_code)){
				WeaponAttributeMasterVO attributeMasterVo = MasterVO.Instance.WeaponAttributeMasterDic[master.weapon_attribute_group_code][level];

				if (_statusList != null)
				{
					if (diffStatus != null)
					{
						_statusList.CreateWithDiff(attributeMasterVo, diffStatus);
					}
					else
					{
						_statusList.Create(attributeMasterVo);
					}
				}
			}else{
				// Without attribute data, the list is cleared and shows the item's description
				// text instead.
				_statusList.Clear ();
				_statusList.Create (master.itemMaster.description);
			}
			CreatePowerUpSkillInfo(master, level);
            CreateKindIcons(master, level);
        }

		void CreateKindIcons(WeaponMasterVO master, int level){
			// Clears icons left by a previous call. The template and any child with a Text
			// component, such as the requirement label, are kept; every other child of the parent
			// is destroyed.
			foreach(Transform tm in _requiredUnitKindIconPrefab.transform.parent){
				if (tm.gameObject.name == _requiredUnitKindIconPrefab.name)
					continue;
				if (tm.GetComponent<Text> () != null)
					continue;
				GameObject.Destroy (tm.gameObject);
			}
			if (master.required_unit_kinds.Count > 0) {
				for (int i = 0; i < master.required_unit_kinds.Count; i++) {
					// Kind 999 gets no icon.
					if (int.Parse (master.required_unit_kinds [i]) == 999)
						continue;
					var iconbase = GameObject.Instantiate (_requiredUnitKindIconPrefab, _requiredUnitKindIconPrefab.transform.parent).GetComponent<Icon.UnitKindIcon> ();
					iconbase.Set (master.required_unit_kinds [i]);
					iconbase.gameObject.SetActive (true);
					// Each new icon is moved to the front, so the icons appear in reverse list
					// order, ahead of the template and the text.
					iconbase.transform.SetAsFirstSibling ();
				}
			}
			// The label follows this priority: a specific unit, then a group, then an
			// active-ability requirement, then "なし" when there are no kind restrictions; otherwise
			// it is hidden. Unit code 999 shows the cannot-equip text instead of a unit name.
			if (master.required_unit_code >0) {
                if (master.required_unit_code == 999)
                {
					_requireText.text = "装備不可";
                }
				else{
					_requireText.text = MasterVO.Instance.UnitMasterDic [master.required_unit_code.ToString()].name;
				}
				_requireText.gameObject.SetActive (true);
			}
			else if (master.required_group >0 && master.required_group != 999){
				switch ((UnitMasterVO.GROUP)master.required_group) {
				case UnitMasterVO.GROUP.SAMAEL:
					_requireText.text = "サマエル";
					break;
				case UnitMasterVO.GROUP.BEELZEBUB:
					_requireText.text = "ベルゼブブ";
					break;
				case UnitMasterVO.GROUP.AZAZEL:
					_requireText.text = "アザゼル";
					break;
				case UnitMasterVO.GROUP.SATURNAEL:
					_requireText.text = "サタナエル";
					break;
				// A group with no named case still shows the label, with empty text.
				default:
					_requireText.text = string.Empty;
					break;
				}
				_requireText.gameObject.SetActive (true);
			}
            else if (MasterVO.Instance.WeaponAttributeMasterDic.ContainsKey(master.weapon_attribute_group_code) && MasterVO.Instance.WeaponAttributeMasterDic[master.weapon_attribute_group_code][level].required_active_ability_codes.Count > 0)
            {
                _requireText.text = "習得者専用";
                _requireText.gameObject.SetActive(true);
            }
            else if (master.required_unit_kinds.Count == 0)
            {
                _requireText.text = "なし";
                _requireText.gameObject.SetActive(true);
            }
            else {
				_requireText.gameObject.SetActive (false);
			}
		}
		void CreatePowerUpSkillInfo(WeaponMasterVO master, int level)
        {
            // isNull gathers the reasons to hide the skill panel: no attribute group, no required
            // ability codes, or no active ability master for the resolved code.
            bool isNull = false;
			if(MasterVO.Instance.WeaponAttributeMasterDic.ContainsKey(master.weapon_attribute_group_code) == false){
				isNull = true;
			}
			WeaponAttributeMasterVO attrMaster = null;
			if(isNull == false){
				attrMaster = MasterVO.Instance.WeaponAttributeMasterDic[master.weapon_attribute_group_code][level];
				if(attrMaster.required_active_ability_codes.Count == 0){
					isNull = true;	
				}
			}
			string activeAbilityCode = string.Empty;
			if(isNull == false){
				// The first required group code maps to the code of the first active ability in
				// that group.
				activeAbilityCode = MasterVO.Instance.active_ability_masters.FirstOrDefault (a => a.group_code == attrMaster.required_active_ability_codes [0]).code.ToString ();
				if(MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(int.Parse(activeAbilityCode)) == false){
					isNull = true;
				}
			}
			if(isNull || _skillInfoPrefab == null)
            {
                if (_skillInfoPrefab != null)
                {
                    _skillInfoPrefab.gameObject.SetActive(false);
                }
                return;
            }

			var activeAbilityMaster = MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(activeAbilityCode)];
            var skillInfo = _skillInfoPrefab.GetComponent<SkillInfo>();
			skillInfo.Set(activeAbilityMaster, 1f, 1f, false, false);

			// 補正値の表示
            skillInfo.FindDeep("MP", true).FindDeep("PowValue", true).GetComponent<ImageNum>().CreateNum((int)(attrMaster.mp_bonus_ratio * 0.1f), ImageNum.ALIGNMENT.RIGHT, 0);
            // As with MP above, each bonus ratio is multiplied by 0.1 and truncated, so 155 shows
            // as 15. TP is centred, while MP and CT are right-aligned.
            skillInfo.FindDeep("TP", true).FindDeep("PowValue", true).GetComponent<ImageNum>().CreateNum((int)(attrMaster.special_point_bonus_ratio * 0.1f), ImageNum.ALIGNMENT.CENTER, 0);
            skillInfo.FindDeep("CT", true).FindDeep("PowValue", true).GetComponent<ImageNum>().CreateNum((int)(attrMaster.recast_bonus_ratio * 0.1f), ImageNum.ALIGNMENT.RIGHT, 0);

            skillInfo.gameObject.SetActive(true);
        }
    }
}
