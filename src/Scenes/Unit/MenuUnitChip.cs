/*
 * Shows the selected unit's chip in the unit menu, together with a speech balloon, a voice and tap
 * animations. Set cancels any pending chip load, clears the old chip and starts an asynchronous
 * asset load. When the load completes, it creates the chip, restarts the menu animator and records
 * the unit through UpdateBaseImage. The tap and present handlers share the _animating flag, which
 * blocks tap animations from overlapping.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared;
using Jalriren.Util;
using Jalriren.VO;


namespace Scenes.Unit
{
  //
  // ユニットメニューのチップオブジェクト
  //
  public class MenuUnitChip : MonoBehaviour
  {
    [SerializeField] Transform _chipParent;
    [SerializeField] UnderChipRankBase _base;

    [SerializeField] Animator _anim;
    [SerializeField] Text _balloonText;

    /// <summary>
    /// This is assigned only after a chip finishes loading, so Set compares against the last unit
    /// actually shown.
    /// </summary>
    Jalriren.VO.UnitVO _unitVO;

    IDisposable _loadChipSubscription;

    bool _animating;

    //
    // ユニットVOをセット
    //
    public void Set(Jalriren.VO.UnitVO unitVO)
    {
      // While a load is still pending, _unitVO still holds the previous unit, so calling Set again
      // with the same unit restarts the load.
      if (_unitVO == unitVO) return;

      _animating = false;

      // Disposing the pending load first means the field holds at most one subscription, and it
      // can be reused for the new load.
      DisposeChipLoading();

      _chipParent.DestroyAllChild();
      _base.Clear();

      _loadChipSubscription = Jalriren.Core.SceneLoader.Instance.LoadAssetBundleAsync(unitVO.chip_path, (UnityEngine.Object asset) =>
      {
        var chip = ChipController.Create((GameObject)asset, _chipParent, 0.8f, false, "wait");
        chip.SetSortingGroup("Default", 3);
        DisposeChipLoading();
        // Plays the animator's current layer-0 state again from normalized time 0, which restarts
        // it from the beginning.
        _anim.Play(_anim.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);

        UpdateBaseImage(unitVO);
      });
    }

    //
    // コメント表示
    //
    public void ShowComment(VoiceMasterVO voiceMaster)
    {
      if (voiceMaster == null) return;

      _balloonText.text = voiceMaster.message;

      // A voice plays only when label is non-empty. voice_path must already be present in the
      // loaded asset map.
      if (!string.IsNullOrEmpty(voiceMaster.label))
      {
        var bundle = Jalriren.Core.SceneLoader.Instance.assetBundleNameToAssetMap[voiceMaster.voice_path];
        Jalriren.Core.SoundManager.Instance.PlayVoice(((GameObject)bundle).GetComponent<Jalriren.Sound.VoiceData>());
      }

      _balloonText.transform.parent.gameObject.SetActive(true);
    }

    //
    // コメント非表示
    //
    public void HideComment()
    {
      _balloonText.transform.parent.gameObject.SetActive(false);
    }

    //
    // 下段のレア度表示
    //
    public void UpdateBaseImage(Jalriren.VO.UnitVO unitVO)
    {
      _unitVO = unitVO;
      _base.Set(unitVO);
    }

    //
    // チップがタッチされた
    //
    public void OnClickChipArea()
    {
      if (_animating) return;

      // The upper bound is exclusive, so r is 0, 1 or 2 and each animation has a one-in-three
      // chance.
      var r = UnityEngine.Random.Range(0, 3);
      if (r == 0)
      {
        Play("attack");
      }
      else if (r == 1)
      {
        Play("magic");
      }
      else
      {
        Play("damage");
      }
    }

    //
    // もらいもの画面から戻ってきた
    //
    public void OnTakePresent()
    {
      Play("win");
    }

    void Play(string animName)
    {
      var chip = _chipParent.GetComponentInChildren<ChipController>();

      // With no chip loaded yet, nothing plays and _animating stays false.
      if (chip == null) return;

      var onEnd = new Action(() =>
      {
        chip.Play("wait");
        _animating = false;
      });

      // The damage animation does not wait for the chip's own callback. It runs a 0.15 s shake
      // plus a 0.3 s delay, then calls onEnd.
      if (animName == "damage")
      {
        chip.Play(animName);
        var shake = new GoTweenConfig().shake(Vector3.right);
        var chain = new GoTweenChain();
        chain.append(Go.to(chip.transform, 0.15f, shake));
        chain.appendDelay(0.3f);
        chain.setOnCompleteHandler(t =>
        {
          t.destroy();
          onEnd();
        });
        chain.play();
      }
      else
      {
        chip.Play(animName, false, onEnd);
      }

      // This is set after the animation starts, and onEnd clears it again when the chip returns to
      // "wait".
      _animating = true;
    }

    void DisposeChipLoading()
    {
      if (_loadChipSubscription != null)
      {
        _loadChipSubscription.Dispose();
        _loadChipSubscription = null;
      }
    }

    public void OnDestroy()
    {
      DisposeChipLoading();
    }
  }
}
