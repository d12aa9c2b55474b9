// Stand-in for GoKit's GoTween: moves the members its config names on one target from their
// start values to their end values over its duration, along its ease curve, for its iterations.
// new GoTween(...) waits for play() or for the flow or chain it is put in; Go.to and Go.from start
// it at once.
using System;
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
	readonly object target;
	readonly List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
	readonly bool isFrom;
	public GoEaseType easeType;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
		: this(target, duration, config, onComplete, false) { }

	/// isFrom: each property runs from its given value back to the member's current one (Go.from).
	internal GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete, bool isFrom) {
		this.target = target;
		this.duration = duration;
		this.isFrom = isFrom;
		foreach (var p in config.tweenProperties) tweenProperties.Add(p.copyForTween());
		easeType = config.easeType;
		iterations = config.iterations;
		loopType = config.loopType;
		onInitHandler = config.onInitHandler;
		onBeginHandler = config.onBeginHandler;
		onUpdateHandler = config.onUpdateHandler;
		onCompleteHandler = onComplete ?? config.onCompleteHandler;
	}

	internal override bool targetGone() {
		var o = target as UnityEngine.Object;
		return !ReferenceEquals(o, null) && o == null;
	}

	internal override void prepare() {
		tweenProperties.RemoveAll(p => !p.prepare(target, isFrom));
	}

	internal override void apply(float t, bool events) {
		float progress = 1f;
		if (duration > 0f) {
			var iteration = (int)Math.Floor(t / duration);
			var inIteration = t - iteration * duration;
			if (iterations >= 0 && iteration >= iterations) {
				iteration = iterations - 1;
				inIteration = duration;
			}
			if (loopType == GoLoopType.PingPong && iteration % 2 == 1) inIteration = duration - inIteration;
			progress = inIteration / duration;
		}
		var eased = GoEase.evaluate(easeType, progress);
		foreach (var p in tweenProperties) p.tick(eased);
	}
}
