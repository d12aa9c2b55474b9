// Stand-in for GoKit's Go: starts tweens (to, from) and runs every tween that is playing on its
// own, once a frame on the engine's frames by the frame's (scaled) Time.deltaTime. A tween whose
// target is destroyed stops; one whose handler throws is logged and stopped.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

	static Go() {
		EngineLoop.Updated += update;
	}

	/// Tweens the config's properties of target from their current values to the given ones.
	public static GoTween to(object target, float duration, GoTweenConfig config) {
		var tween = new GoTween(target, duration, config);
		tween.play();
		return tween;
	}

	/// Tweens the config's properties of target from the given values back to their current ones.
	public static GoTween from(object target, float duration, GoTweenConfig config) {
		var tween = new GoTween(target, duration, config, null, true);
		tween.play();
		return tween;
	}

	internal static void addTween(AbstractGoTween tween) {
		if (!tweens.Contains(tween)) tweens.Add(tween);
	}

	internal static void removeTween(AbstractGoTween tween) {
		tweens.Remove(tween);
	}

	static void update() {
		var deltaTime = Time.deltaTime;
		foreach (var tween in tweens.ToArray()) {
			if (tween.parent != null) continue;
			if (tween.state == GoTweenState.Running) {
				try {
					tween.update(deltaTime);
				} catch (Exception e) {
					Debug.LogException(e);
					tween.destroy();
				}
			}
			if (tween.state == GoTweenState.Destroyed || (tween.state == GoTweenState.Complete && tween.autoRemoveOnComplete))
				tweens.Remove(tween);
		}
	}
}
