/*
 * Shows one weapon slot as an equipped weapon with its level, an empty slot, or a locked slot.
 * Initialize stores the click callback and the grade color named in the lock message. Set chooses
 * which child objects are visible. OnClick reads the lock object's visibility to decide between
 * showing that message and calling the callback, so Set must run before clicks mean anything.
 */
using System;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit.WeaponSet
{
    public class SettingWeaponItem : MonoBehaviour
    {
	    private WeaponVO _weaponVO;
        
        private Action<WeaponVO>  _onClick;
        
        private EnhancementGradeMasterVO.SOUL_GRADE_COLOR _availableColor;
        
        [SerializeField]
        private Scenes.Shared.WeaponInfo _info;
	    
	    [SerializeField]
	    private Text _level;
	    
	    [SerializeField]
	    private GameObject _emptyGO;
	    
	    [SerializeField]
	    private GameObject _lockGO;
        
        public void Initialize(Action<WeaponVO> onClick, EnhancementGradeMasterVO.SOUL_GRADE_COLOR availableColor)
        {
	        _onClick = onClick;
	        _availableColor = availableColor;
        }
	    
	    public void Set(WeaponVO weaponVO, bool enoughSoulRank)
	    {
		    _weaponVO = weaponVO;
		    // A null weapon means nothing is equipped here; enoughSoulRank then shows exactly one
		    // of the empty or lock placeholders.
		    if (_weaponVO != null)
		    {
			    _emptyGO.SetActive(false);
			    _lockGO.SetActive(false);
			    _info.gameObject.SetActive(true);
			    _info.Set(_weaponVO.master, false);
			    _level.text = "Lv." + weaponVO.level;
		    }
		    else
		    {
			    _emptyGO.SetActive(enoughSoulRank);
			    _lockGO.SetActive(!enoughSoulRank);
			    _info.gameObject.SetActive(false);
			    _level.text = string.Empty;
		    }
	    }
	    
	    public void OnClick()
	    {
		    // Lock state comes from the object Set toggled, not from a stored flag.
		    if (_lockGO.activeSelf)
		    {
			    string text = string.Format("ソウルランク<{0}>で解放されます", _availableColor);
			    Jalriren.SceneController.ShortMessage.Show(text);
		    }
		    else
		    {
			    if (_onClick != null)
			    {
				    // For an empty unlocked slot this passes null, letting the callback treat it
				    // as an equip request.
				    _onClick(_weaponVO);
			    }
		    }
	    }
    }
}
