// Stand-in for GoKit's tween collections: GoTweenFlow runs its tweens each from the time it was
// inserted at, side by side; GoTweenChain runs them one after another, with appended pauses
// between. The collection drives its tweens' time from its own, so they run, pause, go backward,
// complete and are destroyed with it; a tween put in one is no longer run by Go on its own.
using System;
using System.Collections.Generic;

public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	struct Item
	{
		public float start;
		public AbstractGoTween tween;
	}

	readonly List<Item> items = new List<Item>();

	protected void add(float start, AbstractGoTween tween) {
		if (tween.parent == null) Go.removeTween(tween);
		tween.parent = this;
		var at = items.Count;
		while (at > 0 && items[at - 1].start > start) at--;
		items.Insert(at, new Item { start = start, tween = tween });
		duration = Math.Max(duration, start + tween.totalDuration);
	}

	internal override void prepare() { }

	static bool reached(Item item, float t) { return item.start <= t; }

	/// Tweens starting after t go back to their start (the last first), then the others are set
	/// in order, so the one running at t is applied last.
	internal override void apply(float t, bool events) {
		var snapshot = items.ToArray();
		for (int i = snapshot.Length - 1; i >= 0; i--) {
			var item = snapshot[i];
			if (reached(item, t) || !item.tween.didInit || item.tween.elapsed <= 0f) continue;
			move(item.tween, 0f, events);
		}
		foreach (var item in snapshot) {
			if (!reached(item, t)) continue;
			var c = item.tween;
			var local = Math.Min(t - item.start, c.totalDuration);
			if (c.didInit && local == c.elapsed) {
				c.isReversed = isReversed;
				if (!(events && c.atEnd && c.state != GoTweenState.Complete)) continue;
			}
			move(c, local, events);
		}
	}

	void move(AbstractGoTween c, float local, bool events) {
		if (c.state == GoTweenState.Destroyed) return;
		c.isReversed = isReversed;
		c.setTime(local, events);
		if (c.state == GoTweenState.Destroyed) return;
		if (!events) c.didBegin = false;
		if (events && c.atEnd) {
			if (c.state != GoTweenState.Complete) c.finish();
		} else if (c.state == GoTweenState.Complete) {
			c.state = GoTweenState.Running;
		}
	}
}

public class GoTweenFlow : AbstractGoTweenCollection
{
	/// Runs the tween from startTime (seconds from the flow's start).
	public GoTweenFlow insert(float startTime, AbstractGoTween tween) {
		add(startTime, tween);
		return this;
	}
}

public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain() { }
	public GoTweenChain(GoTweenCollectionConfig config) { }

	/// Runs the tween after everything appended so far.
	public GoTweenChain append(AbstractGoTween tween) {
		add(duration, tween);
		return this;
	}

	/// Waits this many seconds before whatever is appended next (or before completing).
	public GoTweenChain appendDelay(float delay) {
		duration += delay;
		return this;
	}
}

/// The settings of a flow or chain; the client sets none, so a chain made with one runs as any.
public class GoTweenCollectionConfig
{
}
