/*
 * Builds sort-option toggles at runtime from a hidden template and positions a logo against the
 * resulting content height.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class BazaarSortDialog : DialogBase
	{
    [SerializeField] Transform _content = null;
    [SerializeField] GameObject _toggleBase = null;
    [SerializeField] RectTransform _logoRT = null;

    public void CreateToggle(string labelText, bool a_isOn, UnityAction<bool> onClick) {
      // Clones the template under _content; passing false to SetParent keeps its local layout
      // values.
      var toggle = GameObject.Instantiate(_toggleBase).GetComponent<Toggle>();
      toggle.gameObject.SetActive(true);
      toggle.transform.SetParent(_content, false);
      toggle.FindDeep("Label").GetComponent<Text>().text = labelText;
      toggle.isOn = a_isOn;
      // The select sound plays only when a toggle turns on, but onClick receives every change, on
      // or off.
      toggle.onValueChanged.AddListener((isOn) => {
        if (isOn) {
          SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
        }
        onClick(isOn);
      });
    }

    /// <summary>
    /// Must be run as a coroutine. It waits one frame before reading the content height, then
    /// places the logo 10 above half that height, e.g. height 300 gives y = 160.
    /// </summary>
    public IEnumerator FixLogoPos() {
      yield return null;
      _logoRT.anchoredPosition = new Vector2(_logoRT.anchoredPosition.x, _content.GetRectTransform().sizeDelta.y / 2 + 10);
    }
  }
}
