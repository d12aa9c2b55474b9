/*
 * Shows a unit's stats, attribute resistances, soul rank and cost, and animates a before-and-after
 * comparison. ShowDiff fills the diff panels, starts a coroutine that reveals each change in turn,
 * and opens a modal. Taps on the modal first skip the animation, then close it. The coroutine
 * handle _showDiffStatusOp is shared state between them: the handle is non-null only while the
 * animation is unfinished, and that decides what a tap does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.SceneController;
using Scenes.Shared;
using Scenes.Unit.Enhancement;
using Jalriren.Sound;
using Jalriren.Core;

namespace Scenes.Unit
{
  public class StatusGroup : MonoBehaviour
  {
    [SerializeField] StatusDisplay _statusDisplay;
    [SerializeField] DiffStatusDisplay _diffStatusDisplay;
    [SerializeField] AttrRegistDisplay _attrRegistDisplay;
    [SerializeField] DiffAttrRegistDisplay _diffAttrRegistDisplay;
    [SerializeField] Scenes.Unit.Enhancement.SoulRank _soulRank;
    [SerializeField] Text _diffCostText;
    [SerializeField] ImageNum _costNum;
    [SerializeField] SEData _statusUpSE;

    /// <summary>
    /// This is non-null only while ShowDiffStatusOp is running. The coroutine clears it at the end,
    /// and so does DisposeOperation.
    /// </summary>
    IEnumerator _showDiffStatusOp;

    public void SetData(UnitVO unitVO)
    {
      _statusDisplay.SetData(unitVO.statusVO);
      _attrRegistDisplay.SetData(unitVO.statusVO);
      _costNum.CreateNum(unitVO.cost);
      _soulRank.SetData(unitVO.enhancement_code);
    }

    public void ShowDiff(StatusVO oldStatusVO, StatusVO newStatusVO, System.Action endShowDiff, int newEnhanceCode, int newCost)
    {
      _diffStatusDisplay.SetData(oldStatusVO, newStatusVO);
      _diffAttrRegistDisplay.SetData(oldStatusVO, newStatusVO);
      _diffStatusDisplay.InactiveAllDiffText();
      _diffAttrRegistDisplay.InactiveAllDiffText();
      _diffStatusDisplay.gameObject.SetActive(true);
      _diffAttrRegistDisplay.gameObject.SetActive(true);
      // Stops any earlier comparison still running before a new one starts.
      DisposeOperation();

      _showDiffStatusOp = ShowDiffStatusOp(newEnhanceCode, newCost);
      StartCoroutine(_showDiffStatusOp);

      // While the animation is running, a tap skips to the final values. The stats are set
      // directly because the step-by-step AddStatus calls would not have finished. Once the handle
      // is null, the next tap hides the diff panels and calls endShowDiff.
      CanvasModal.Instance.Show(() =>
      {
        if (_showDiffStatusOp != null)
        {
          SkipShowDiff(newEnhanceCode, newCost);
          _statusDisplay.SetData(newStatusVO);
          _attrRegistDisplay.SetData(newStatusVO);
        }
        else
        {
          _diffStatusDisplay.gameObject.SetActive(false);
          _diffAttrRegistDisplay.gameObject.SetActive(false);
          _diffCostText.transform.parent.gameObject.SetActive(false);
          endShowDiff();
        }
      });
    }

    IEnumerator ShowDiffStatusOp(int newEnhanceCode, int newCost)
    {
      var wait = new WaitForSeconds(0.1f);
      // Waits 0.2 s, then reveals each stat change with a sound and adds it to the display,
      // waiting 0.1 s between changes.
      yield return new WaitForSeconds(0.2f);

      var diffDics = _diffStatusDisplay.statusKindToDiffValue;
      foreach (var diffDic in diffDics)
      {
        Jalriren.Core.SoundManager.Instance.PlaySE(_statusUpSE);
        _diffStatusDisplay.ShowObject(diffDic.Key);

        _statusDisplay.AddStatus(diffDic.Key, diffDic.Value);
        yield return wait;
      }

      var diffAttrDics = _diffAttrRegistDisplay.GetAttrRegistKindToDiffValue();
      foreach (var diffDic in diffAttrDics)
      {
        Jalriren.Core.SoundManager.Instance.PlaySE(_statusUpSE);
        _diffAttrRegistDisplay.ShowObject(diffDic.Key);

        _attrRegistDisplay.AddAttrRegist(diffDic.Key, diffDic.Value);
        yield return wait;
      }

      // Yielding the soul rank's level-up enumerator runs that animation to completion before the
      // cost step.
      yield return _soulRank.ShowEnhanceLevelUpOp(newEnhanceCode);

      if (_costNum.num != newCost)
      {
        Jalriren.Core.SoundManager.Instance.PlaySE(_statusUpSE);
        // The text shows old cost minus new cost, so a change from 12 to 10 shows "2".
        _diffCostText.text = (_costNum.num - newCost).ToString();
        _diffCostText.transform.parent.gameObject.SetActive(true);
        _costNum.CreateNum(newCost);
      }

      // Clearing the handle tells the modal handler that the next tap should close the view.
      _showDiffStatusOp = null;
    }

    void SkipShowDiff(int newEnhancementCode, int newCost)
    {
      // Stopping the coroutine also clears the handle, so the following tap closes the comparison.
      DisposeOperation();

      _diffStatusDisplay.statusKindToDiffValue.Keys.ForEach(a =>
      {
        _diffStatusDisplay.ShowObject(a);
      });

      _diffAttrRegistDisplay.GetAttrRegistKindToDiffValue().Keys.ForEach(a =>
      {
        _diffAttrRegistDisplay.ShowObject(a);
      });

      // Sets the final rank directly instead of playing the level-up animation.
      _soulRank.SetData(newEnhancementCode);

      if (_costNum.num != newCost)
      {
        _diffCostText.transform.parent.gameObject.SetActive(true);
        _diffCostText.text = (_costNum.num - newCost).ToString();
        _costNum.CreateNum(newCost);
      }
    }

    void DisposeOperation()
    {
      if (_showDiffStatusOp != null)
      {
        StopCoroutine(_showDiffStatusOp);
        _showDiffStatusOp = null;
      }
    }
  }
}
