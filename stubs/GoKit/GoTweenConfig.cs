// Stand-in for GoKit's GoTweenConfig: what a GoTween is to do, built with chained calls: the
// properties to tween (by member name, or the Transform/RectTransform/material shortcuts), the
// ease, iterations and loop kind, and the handlers. A config may be given to several tweens;
// each takes its own copy of the properties, and a handler set again replaces the earlier one.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
	public GoEaseType easeType = GoEaseType.Linear;
	internal int iterations = 1;
	internal GoLoopType loopType = GoLoopType.RestartFromBeginning;
	internal Action<AbstractGoTween> onInitHandler, onBeginHandler, onUpdateHandler, onCompleteHandler;

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp) {
		tweenProperties.Add(tweenProp);
		return this;
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) {
		return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
	}
	public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative = false) {
		return addTweenProperty(new IntTweenProperty(propertyName, endValue, isRelative));
	}
	public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue, bool isRelative = false) {
		return addTweenProperty(new Vector2TweenProperty(propertyName, endValue, isRelative));
	}
	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false) {
		return addTweenProperty(new Vector3TweenProperty(propertyName, endValue, isRelative));
	}
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false) {
		return addTweenProperty(new ColorTweenProperty(propertyName, endValue, isRelative));
	}

	/// The target Transform's world position.
	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) {
		return vector3Prop("position", endValue, isRelative);
	}
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) {
		return vector3Prop("localPosition", endValue, isRelative);
	}
	/// The target Transform's localScale.
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) {
		return vector3Prop("localScale", endValue, isRelative);
	}
	public GoTweenConfig scale(float endValue, bool isRelative = false) {
		return scale(new Vector3(endValue, endValue, endValue), isRelative);
	}
	/// The target RectTransform's sizeDelta.
	public GoTweenConfig sizeDelta(Vector2 endValue, bool isRelative = false) {
		return vector2Prop("sizeDelta", endValue, isRelative);
	}
	/// A colour of the target material (or of the material of the target's Renderer).
	public GoTweenConfig materialColor(Color endValue, string colorName = "_Color", bool isRelative = false) {
		return addTweenProperty(new MaterialColorTweenProperty(endValue, colorName, isRelative));
	}
	/// Shakes the target Transform within shakeMagnitude, every frameMod-th frame.
	public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false) {
		return addTweenProperty(new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties));
	}

	public GoTweenConfig setEaseType(GoEaseType easeType) {
		this.easeType = easeType;
		return this;
	}
	/// How many times the tween runs (-1: without end) and how each run follows the one before.
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType) {
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig onInit(Action<AbstractGoTween> onInit) {
		onInitHandler = onInit;
		return this;
	}
	public GoTweenConfig onBegin(Action<AbstractGoTween> onBegin) {
		onBeginHandler = onBegin;
		return this;
	}
	public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate) {
		onUpdateHandler = onUpdate;
		return this;
	}
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) {
		onCompleteHandler = onComplete;
		return this;
	}
}
