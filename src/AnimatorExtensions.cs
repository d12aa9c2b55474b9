/*
 * Plays Animator states either by an explicit name or by a name built from the controller's name
 * plus "_in" or "_out", and offers a coroutine that plays a state and invokes a callback once
 * layer 0 finishes a pass.
 */
using System;
using System.Collections;
using UnityEngine;

public static class AnimatorExtensions {
  static string ANIMATION_IN_STATE = "_in";
  static string ANIMATION_OUT_STATE = "_out";

  public static string controllerName(this Animator animator) {
    return animator.runtimeAnimatorController.name;
  }

  // / インアニメーション再生
  public static void PlayInAnimation(this Animator animator, int layer = -1, float normalizedTime = Mathf.NegativeInfinity) {
    Play(animator, layer, normalizedTime, ANIMATION_IN_STATE);
  }

  // / アウトアニメーション再生
  public static void PlayOutAnimation(this Animator animator, int layer = -1, float normalizedTime = Mathf.NegativeInfinity) {
    Play(animator, layer, normalizedTime, ANIMATION_OUT_STATE);
  }

/// パラメーター
public static void Play(this Animator animator, int layer = -1, float normalizedTime = Mathf.NegativeInfinity, string postfix = "") {
  animator.Play(animator.controllerName() + postfix, layer, normalizedTime);
}

public static void Play(this Animator animator, string stateName, int layer = -1, float normalizedTime = Mathf.NegativeInfinity, string postfix = "") {
  animator.Play(stateName, layer, normalizedTime);
}
  // / コールバック付(※コールバック内でGCアロケート発生)
  public static IEnumerator PlayAndCallback(
    this Animator animator,
    string stateName,
    int layer = -1,
    float normalizedTime = Mathf.NegativeInfinity,
    Action onEnd = null
  ) {
    // 1.再生が反映されるまで２フレーム待つ
    yield return null;
    animator.Play(stateName, layer, normalizedTime);

    // The second frame lets GetCurrentAnimatorStateInfo report the newly played state instead of
    // the previous one.
    yield return null;

    // 2.再生終了まで待つ
    yield return new WaitWhile(() => {
      // Checked each frame on layer 0; normalizedTime reaches 1.0 at the end of the first pass,
      // looping states included.
      return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f;
    });

    if (onEnd != null) {
      onEnd();
    }
  }
}
