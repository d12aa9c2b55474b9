/*
 * Binds a fixed list of toggles to filter values and pre-selects the one equal to the saved
 * bazaar_weapon_kind. Turning a toggle on reports its filter string. Turning one off when no
 * toggle in the group remains on reports string.Empty.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalriren.Core;
using System.Collections.Generic;
using Jalriren.VO;
using Jalriren.Sound;

namespace Jalriren.SceneController
{
  public class BazaarFilterDialog : DialogBase
  {
    [SerializeField] private ToggleGroup _toggleGroup = null;
    [SerializeField] private List<Toggle> _toggles = null;

    public void Initialize(List<string> filterStatus, UnityAction<string> onClick) {
      for (int i = 0; i < _toggles.Count; i++) {
        // Copied into a local so each listener captures its own value; filterStatus needs at least
        // as many entries as _toggles.
        var filter = filterStatus[i];
        _toggles[i].isOn = filterStatus[i] == SavableSingleton<FilterStatus>.Instance.bazaar_weapon_kind;
        _toggles[i].onValueChanged.AddListener((isOn) => {
          SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
          if (isOn) {
            onClick(filter);
            return;
          }
          if (! _toggleGroup.AnyTogglesOn()) {
            onClick(string.Empty);
            return;
          }
        });
      }
    }
  }
}
