/*
 * Shows one required-item slot of the enhancement panel: the item icon with its held and required
 * counts, plus a mark when the item is short. A click on a filled slot goes to the handler set by
 * Initiazize, which EnhancementGroup.Initialize supplies.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Scenes.Shared.Icon;

namespace Scenes.Unit.Enhancement {
  public class EnhancementRequireItem : MonoBehaviour {
    [SerializeField] private ItemIconBase _itemIconBase;
    [SerializeField] private Text _requireNumText;
    [SerializeField] private GameObject _effRingGO;
    [SerializeField] private GameObject _blackGO;
    [SerializeField] private GameObject _plusIconGO;
    private Action<EnhanceItemMasterVO> _onClick;
    private EnhanceItemMasterVO _enhanceItemMaster;
    /// <summary>
    /// EnhancementGroup reads this to decide whether every slot is satisfied.
    /// </summary>
    private bool _lack;

    public bool lack {
      get { return _lack; }
    }

    public void Initiazize(Action<EnhanceItemMasterVO> onClick) {
      _onClick = onClick;
    }

    public void SetData(EnhanceItemMasterVO enhanceItemMaster) {
      _enhanceItemMaster = enhanceItemMaster;
      if (_enhanceItemMaster != null) {
        _itemIconBase.InitializeBase(_enhanceItemMaster.item_code);
        _itemIconBase.gameObject.SetActive(true);

        var requireNum = enhanceItemMaster.quantity;
        var haveNum = enhanceItemMaster.itemMasterVO.have_num;
        // A slot is short only when the held count is below the required count. Holding 3 of 5
        // lacks, so the held count is coloured and the dark overlay and plus icon show. Holding 5
        // of 5 shows "5/5" with the ring.
        _lack = haveNum < requireNum;
        _requireNumText.text = !_lack ? haveNum + "/" + requireNum : "<color=#3793ce>" + haveNum + "</color>/" + requireNum;
        _effRingGO.SetActive(!_lack);
        _blackGO.SetActive(_lack);
        _plusIconGO.SetActive(_lack);
      }
      else {
        _requireNumText.text = string.Empty;
        _itemIconBase.gameObject.SetActive(false);
        _effRingGO.SetActive(false);
        _blackGO.SetActive(false);
        _plusIconGO.SetActive(false);
        // An empty slot does not count as lacking, so panels that need fewer items than slots
        // still allow All to pass.
        _lack = false;
      }
    }

    public void OnClick() {
      // Empty slots and slots with no handler ignore clicks.
      if (_enhanceItemMaster != null && _onClick != null) {
        _onClick(_enhanceItemMaster);
      }
    }


  }
}
