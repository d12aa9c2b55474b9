/*
 * Builds one weapon slot per enhancement grade and fills them for a chosen unit. Initialize clones
 * the slot prefab for every grade from 0 up to the highest grade in master data and gives each a
 * 1-based position. SetData finds the player's weapon at each position for that unit and locks
 * positions beyond the unit's weapon limit. A slot click returns through OnClickSettingWeaponIcon
 * to the outer callback with its position.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit.WeaponSet
{
    public class WeaponSetGroup : MonoBehaviour
    {
	    private Action<WeaponVO, int>  _onClick;
	    
	    [SerializeField]
	    private GameObject _settingWeaponItemPrefab;
	    
	    private List<SettingWeaponItem> _createdSettingWeaponItem = new List<SettingWeaponItem>();
	    
	    private int _maxGrade;

        public void Initialize(Action<WeaponVO, int> onClick)
        {
	        _onClick = onClick;
	        // The loop is inclusive, so a highest grade of 3 makes four slots with positions 1 to
	        // 4 and colors 0 to 3.
	        _maxGrade = MasterVO.Instance.enhancement_grade_masters.Max(a => a.grade);
	        for (int i = 0; i <= _maxGrade; i++ )
	        {
		        // A fresh local per iteration gives each click lambda its own position; capturing
		        // the shared i would give every slot the final value.
		        int position = i + 1;
				var availableColor = (EnhancementGradeMasterVO.SOUL_GRADE_COLOR)i;
				// Clones share the prefab's parent, so they appear alongside it in the same
				// layout.
				SettingWeaponItem settingWeaponitem = GameObject.Instantiate(_settingWeaponItemPrefab, _settingWeaponItemPrefab.transform.parent).GetComponent<SettingWeaponItem>();
				settingWeaponitem.Initialize(vo => OnClickSettingWeaponIcon(vo, position), availableColor);
				settingWeaponitem.gameObject.SetActive(true);
				_createdSettingWeaponItem.Add(settingWeaponitem);
	        }
        }
        
        public void SetData(UnitVO unitVO)
        {
	        for(int i=0; i< _createdSettingWeaponItem.Count; i++)
	        {
		        var settingWeaponItem = _createdSettingWeaponItem[i];
				int position = i+1;
		        // FirstOrDefault yields null when nothing is equipped at this position, which Set
		        // shows as empty or locked.
		        WeaponVO weaponVO = App.core.playerVO.weapons.FirstOrDefault(a => a.position == position && a.unit_id == unitVO.id);
		        // With max_weapon_count 2, positions 1 and 2 are usable and 3 onward are locked.
		        bool enoughSoulRank = unitVO.max_weapon_count >= position;
				settingWeaponItem.Set(weaponVO, enoughSoulRank);
	        }
        }
        
        public void OnClickSettingWeaponIcon(WeaponVO weaponVO, int position)
        {
	        if (_onClick != null)
	        {
		        _onClick(weaponVO, position);
	        }
        }
    }
}
