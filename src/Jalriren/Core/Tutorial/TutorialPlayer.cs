/*
 * Plays a multi-step tutorial in a dialog that survives scene loads. Play opens the dialog and
 * starts a coroutine that waits out the intro animation and then hands the step list to the
 * Messager. Each Messager callback moves to the next step, and the call after the last step starts
 * Close. _currentOp holds whichever coroutine is running, and while it is set, OnClick and the
 * close button do nothing. Close reports first-time tutorials to tutorialProxy, refreshes the
 * global menu's tutorial button and then calls onEnd, while ForceStop ends at once without doing
 * any of these.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Jalriren.Util;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Jalriren.VO;

namespace Jalriren.Core.Tutorial {
  public class TutorialPlayer : MonoBehaviour {
    private static TutorialPlayer _instance;
        
    /// <summary>
    /// The instance is found lazily in the scene on first access and marked DontDestroyOnLoad.
    /// </summary>
    public static TutorialPlayer instance {
      get {
        if (_instance == null) {
          _instance = FindObjectOfType<TutorialPlayer>();
          DontDestroyOnLoad(_instance.gameObject);
        }
        return _instance;
      }
    }

    public bool playing {
      get { return _dialogGO.activeSelf; }
    }

    public TutorialModalManager modal {
      get { return _modalManager; }
    }

    [SerializeField] private GameObject _dialogGO;
    [SerializeField] private Text _title;
    [SerializeField] private Messager _messager;
    [SerializeField] private Transform _prefabParent;
    [SerializeField] private Animator _anim;

    [SerializeField] private TutorialModalManager _modalManager;

    /// <summary>
    /// These hold the prefab and animation names of the step on screen. PlayStep compares against
    /// them to avoid reloading the prefab or replaying the clip, and Dispose resets them to empty.
    /// </summary>
    private string _prefabPath;
    private Animator _prefabAnimator;
    private string _animName;

    private IEnumerator _currentOp;

    private TutorialDatas.KIND _kind;
    private bool _firstTrigger;
    private Action _onEnd;

    public void Play(TutorialDatas.KIND kind, bool firstTrigger, Action onStart = null, Action onEnd = null) {
      // With firstTrigger set, a kind the player has already unlocked is skipped entirely, and
      // onStart is not called.
      if (firstTrigger && App.core.playerVO.IsUnlockTutorial((int)kind)) {
        return;
      }
      _kind = kind;
      _firstTrigger = firstTrigger;
      _onEnd = onEnd;

      if (onStart != null) {
        onStart();
      }
      _dialogGO.SetActive(true);
      DisposeOperation();
      _currentOp = PlayAfterWaitOpen();
      StartCoroutine(_currentOp);
    }

    private IEnumerator PlayAfterWaitOpen() {
      // Unscaled time lets the dialog animate and wait even when Time.timeScale is 0.
      _anim.updateMode = AnimatorUpdateMode.UnscaledTime;
      _anim.Play("Tutorial_Dialog_in");
      var steps = TutorialDatas.kindToStepList[_kind];
      var currentStep = 0;
      _title.text = TutorialDatas.kindToTitle[_kind];
      _messager.ClearMessage();
      yield return new WaitForSecondsRealtime(1.5f);
      // Steps advance only through this callback. With 3 steps, the first two calls play steps 1
      // and 2, and the third starts Close.
      _messager.Initialize(() => {
          currentStep++;
          if (steps.Count > currentStep) {
            PlayStep(steps[currentStep]);
          }
          else {
            _currentOp = Close();
            StartCoroutine(_currentOp);
          }
        });
      PlayStep(steps[currentStep]);
      // Clearing _currentOp here is what lets OnClick reach the Messager once the first step is
      // shown.
      DisposeOperation();
    }
      
    private void PlayStep(TutorialStep tutorialStep) {
      if (!string.IsNullOrEmpty(tutorialStep.message)) {
        _messager.Tell(tutorialStep.message);
      }

      if (string.IsNullOrEmpty(tutorialStep.prefab_name)) {
        _prefabParent.DestroyAllChild();
        _prefabAnimator = null;
      }
      else if (tutorialStep.prefab_name != _prefabPath) {
        _prefabParent.DestroyAllChild();
        var path = "Tutorial/" + tutorialStep.prefab_name;
        var prefab = Resources.Load(path) as GameObject;
        var prefabGO = Instantiate(prefab, _prefabParent);
        prefabGO.SetActive(true);
        _prefabAnimator = prefabGO.GetComponent<Animator>();
        if (_prefabAnimator != null) {
          _prefabAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
        }
      }
      if (_prefabAnimator != null && !string.IsNullOrEmpty(tutorialStep.anim_name) && _animName != tutorialStep.anim_name) {
        _prefabAnimator.Play(tutorialStep.anim_name);
      }
        
      _prefabPath = tutorialStep.prefab_name;
      _animName = tutorialStep.anim_name;

    }
      
    private IEnumerator Close() {
      // Dispose empties the cached names, so the next Play loads its first prefab afresh.
      Dispose();
      _anim.Play("Tutorial_Dialog_out");
      yield return new WaitForSecondsRealtime(0.5f);
      _dialogGO.SetActive(false);
      Dispose();
      if (_firstTrigger) {
        App.proxy.tutorialProxy.Show((int)_kind, null);
      }
      SceneLoader.Instance.globalMenu.UpdateTutorialButtonActive(SceneLoader.Instance.currentSceneName);
      DisposeOperation();
      if (_onEnd != null) {
        _onEnd();
      }
    }
      
    public void OnClick() {
      if (_currentOp != null) {
        return;
      }
      _messager.OnClick();
    }
      
    private void DisposeOperation() {
      if (_currentOp != null) {
        StopCoroutine(_currentOp);
        _currentOp = null;
      }
    }
      
    public void OnClickCloseButton() {
      if (_currentOp != null) {
        return;
      }
      // This only runs when no coroutine is active, so it is ignored during the opening wait and
      // during a close already under way.
      _currentOp = Close();
      StartCoroutine(_currentOp);
    }
      
    private void Dispose() {
      _prefabParent.DestroyAllChild();
      SceneLoader.Instance.ReleaseMemory();
      _prefabPath = _animName = string.Empty;
    }
      
    public void ForceStop() {
      Dispose();
      _dialogGO.SetActive(false);
      DisposeOperation();
      _modalManager.ForceStop();
    }
    
  }
}
