// Stand-in for GoKit's AbstractGoTween: the timing every tween shares (a GoTween, a GoTweenFlow or
// a GoTweenChain): its time runs forward or backward over its iterations while it is Running on
// Go's frames (or while the flow or chain holding it runs); it can be paused, played again, moved
// to a time, completed at once or destroyed. Handlers: init (once, before the start values are
// read), begin (each time it starts to run), update (each step), complete (each time it reaches
// its end in the direction it runs).
using System;

public abstract class AbstractGoTween
{
	public GoTweenState state { get; internal set; } = GoTweenState.Paused;
	/// True while the tween runs from its end back to its start (playBackwards).
	public bool isReversed { get; internal set; }
	/// When true, Go forgets the tween once it completes; play() or goToAndPlay() take it up again.
	public bool autoRemoveOnComplete { get; set; } = true;
	public string tag { get; set; }

	internal float duration;
	internal int iterations = 1;
	internal GoLoopType loopType = GoLoopType.RestartFromBeginning;
	internal float elapsed;
	internal AbstractGoTween parent;
	internal bool didInit, didBegin;
	internal Action<AbstractGoTween> onInitHandler, onBeginHandler, onUpdateHandler, onCompleteHandler;

	/// All iterations; endless (-1 iterations) runs without an end.
	internal float totalDuration { get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; } }
	/// Where complete() puts the tween: the end of the last iteration, or of the first if endless.
	float endTime { get { return iterations < 0 ? duration : totalDuration; } }
	internal bool atEnd { get { return isReversed ? elapsed <= 0f : elapsed >= totalDuration; } }

	/// Reads the start values of what the tween drives.
	internal abstract void prepare();
	/// Sets what the tween drives to its state at time t.
	internal abstract void apply(float t, bool events);
	/// A tween whose target was destroyed stops.
	internal virtual bool targetGone() { return false; }

	/// Moves the tween to time t and applies it; with events, the begin (when it starts) and update
	/// handlers run.
	internal void setTime(float t, bool events) {
		if (state == GoTweenState.Destroyed) return;
		if (targetGone()) {
			destroy();
			return;
		}
		t = Math.Max(0f, Math.Min(t, totalDuration));
		if (!didInit) {
			didInit = true;
			onInitHandler?.Invoke(this);
			if (events) begin();
			if (state == GoTweenState.Destroyed) return;
			prepare();
		} else if (events && !didBegin) {
			begin();
			if (state == GoTweenState.Destroyed) return;
		}
		elapsed = t;
		apply(t, events);
		if (events && state != GoTweenState.Destroyed) onUpdateHandler?.Invoke(this);
	}

	void begin() {
		didBegin = true;
		onBeginHandler?.Invoke(this);
	}

	internal void finish() {
		state = GoTweenState.Complete;
		didBegin = false;
		onCompleteHandler?.Invoke(this);
	}

	/// One frame of a tween that Go runs.
	internal void update(float deltaTime) {
		setTime(elapsed + (isReversed ? -deltaTime : deltaTime), true);
		if (state == GoTweenState.Running && atEnd) finish();
	}

	/// Runs the tween on Go's frames; a completed tween starts again from the start of its direction.
	public void play() {
		if (state == GoTweenState.Destroyed) return;
		if (state == GoTweenState.Complete) {
			elapsed = isReversed ? endTime : 0f;
			didBegin = false;
		}
		state = GoTweenState.Running;
		if (parent == null) Go.addTween(this);
	}

	public void playForward() {
		isReversed = false;
		play();
	}

	public void playBackwards() {
		isReversed = true;
		play();
	}

	public void pause() {
		if (state == GoTweenState.Running) state = GoTweenState.Paused;
	}

	/// Moves the tween to a time and applies it there, without running its handlers (but for
	/// init, the first time); it begins again when it next runs. No tween here has a delay, so
	/// skipDelay changes nothing.
	public void goTo(float time, bool skipDelay = true) {
		if (state == GoTweenState.Destroyed) return;
		setTime(time, false);
		didBegin = false;
		if (state == GoTweenState.Complete && !atEnd) state = GoTweenState.Paused;
	}

	public void goToAndPlay(float time) {
		goTo(time);
		play();
	}

	/// Jumps to the end at once: what the tween drives takes its end values and the begin,
	/// update and complete handlers run (those of a flow's or chain's tweens too).
	public void complete() {
		if (state == GoTweenState.Destroyed || state == GoTweenState.Complete) return;
		setTime(isReversed ? 0f : endTime, true);
		if (state == GoTweenState.Destroyed) return;
		finish();
		if (autoRemoveOnComplete && parent == null && state == GoTweenState.Complete) Go.removeTween(this);
	}

	/// Stops the tween for good; no handler of it runs again.
	public void destroy() {
		state = GoTweenState.Destroyed;
		if (parent == null) Go.removeTween(this);
	}

	public void setOnInitHandler(Action<AbstractGoTween> onInit) { onInitHandler = onInit; }
	public void setOnBeginHandler(Action<AbstractGoTween> onBegin) { onBeginHandler = onBegin; }
	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; }
}
