// Stand-in for GoKit's tween properties: each one drives one member of the tween's target from a
// start value to an end value. The member is found by name through reflection (a property or a
// field, public or not), so any object works as a target: a Transform ("position",
// "localScale"...), a CanvasGroup ("alpha"), a Graphic ("color"), a ReactiveProperty ("Value").
// Start values are read when the tween first runs; a relative property ends at start + value; a
// tween made by Go.from runs from the given value back to the member's current one.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class AbstractTweenProperty
{
	readonly string propertyName;
	readonly object value;
	readonly bool isRelative;
	object target;
	Action<object> setter;
	object start, end;

	protected AbstractTweenProperty(string propertyName, object value, bool isRelative) {
		this.propertyName = propertyName;
		this.value = value;
		this.isRelative = isRelative;
	}

	/// A copy for one tween, so a config shared by several tweens keeps no tween's values.
	internal AbstractTweenProperty copyForTween() { return (AbstractTweenProperty)MemberwiseClone(); }

	/// Reads the start value from the target; false (with a warning) when the target has no such
	/// member, in which case the tween leaves this property out.
	internal virtual bool prepare(object target, bool isFrom) {
		this.target = target;
		Func<object> getter;
		if (!findMember(target, propertyName, out getter, out setter)) {
			Debug.LogWarning("GoTween: " + (target == null ? "null" : target.GetType().Name) + " has no member '" + propertyName + "' of type " + value.GetType().Name + "; it is not tweened.");
			return false;
		}
		var current = getter();
		var other = isRelative ? add(current, value) : value;
		start = isFrom ? other : current;
		end = isFrom ? current : other;
		return true;
	}

	/// Sets the member to the value at eased progress t.
	internal virtual void tick(float t) { setter(lerp(start, end, t)); }

	internal abstract object add(object a, object b);
	internal abstract object lerp(object a, object b, float t);

	static readonly Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>();

	bool findMember(object target, string name, out Func<object> getter, out Action<object> set) {
		getter = null;
		set = null;
		if (target == null) return false;
		var type = target.GetType();
		var key = type.FullName + "." + name + ":" + value.GetType().FullName;
		MemberInfo member;
		if (!members.TryGetValue(key, out member)) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; t != null && member == null; t = t.BaseType) {
				var p = t.GetProperty(name, flags);
				if (p != null && p.PropertyType == value.GetType() && p.CanRead && p.CanWrite) member = p;
				var f = t.GetField(name, flags);
				if (member == null && f != null && f.FieldType == value.GetType()) member = f;
			}
			members[key] = member;
		}
		if (member is PropertyInfo pi) {
			getter = () => pi.GetValue(target);
			set = v => pi.SetValue(target, v);
		} else if (member is FieldInfo fi) {
			getter = () => fi.GetValue(target);
			set = v => fi.SetValue(target, v);
		}
		return member != null;
	}

	/// For the properties that reach their member in their own way.
	protected void useMember(Func<object> getter, Action<object> set, bool isFrom) {
		setter = set;
		var current = getter();
		var other = isRelative ? add(current, value) : value;
		start = isFrom ? other : current;
		end = isFrom ? current : other;
	}
}

public sealed class FloatTweenProperty : AbstractTweenProperty
{
	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }
	internal override object add(object a, object b) { return (float)a + (float)b; }
	internal override object lerp(object a, object b, float t) { return Mathf.LerpUnclamped((float)a, (float)b, t); }
}

/// An int member: the tweened value is rounded to the nearest whole number.
sealed class IntTweenProperty : AbstractTweenProperty
{
	public IntTweenProperty(string propertyName, int endValue, bool isRelative) : base(propertyName, endValue, isRelative) { }
	internal override object add(object a, object b) { return (int)a + (int)b; }
	internal override object lerp(object a, object b, float t) { return (int)Math.Round(Mathf.LerpUnclamped((int)a, (int)b, t)); }
}

sealed class Vector2TweenProperty : AbstractTweenProperty
{
	public Vector2TweenProperty(string propertyName, Vector2 endValue, bool isRelative) : base(propertyName, endValue, isRelative) { }
	internal override object add(object a, object b) { return (Vector2)a + (Vector2)b; }
	internal override object lerp(object a, object b, float t) { var s = (Vector2)a; return s + ((Vector2)b - s) * t; }
}

public sealed class Vector3TweenProperty : AbstractTweenProperty
{
	public Vector3TweenProperty(string propertyName, Vector3 endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }
	internal override object add(object a, object b) { return (Vector3)a + (Vector3)b; }
	internal override object lerp(object a, object b, float t) { return Vector3.LerpUnclamped((Vector3)a, (Vector3)b, t); }
}

public sealed class ColorTweenProperty : AbstractTweenProperty
{
	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }
	internal override object add(object a, object b) { return (Color)a + (Color)b; }
	internal override object lerp(object a, object b, float t) {
		Color s = (Color)a, e = (Color)b;
		return new Color(s.r + (e.r - s.r) * t, s.g + (e.g - s.g) * t, s.b + (e.b - s.b) * t, s.a + (e.a - s.a) * t);
	}
}

/// A colour of a material, by its shader property name ("_Color"). The target is the material
/// itself, or a GameObject or component whose Renderer holds it.
sealed class MaterialColorTweenProperty : AbstractTweenProperty
{
	readonly string colorName;

	public MaterialColorTweenProperty(Color endValue, string colorName, bool isRelative) : base(colorName, endValue, isRelative) {
		this.colorName = colorName;
	}

	internal override bool prepare(object target, bool isFrom) {
		var material = target as Material;
		if (material == null) {
			var go = target as GameObject ?? (target as Component)?.gameObject;
			var renderer = go != null ? go.GetComponent<Renderer>() : null;
			material = renderer != null ? renderer.material : null;
		}
		if (material == null) {
			Debug.LogWarning("GoTween: " + (target == null ? "null" : target.GetType().Name) + " has no material; its colour is not tweened.");
			return false;
		}
		useMember(() => material.GetColor(colorName), v => material.SetColor(colorName, (Color)v), isFrom);
		return true;
	}

	internal override object add(object a, object b) { return (Color)a + (Color)b; }
	internal override object lerp(object a, object b, float t) {
		Color s = (Color)a, e = (Color)b;
		return new Color(s.r + (e.r - s.r) * t, s.g + (e.g - s.g) * t, s.b + (e.b - s.b) * t, s.a + (e.a - s.a) * t);
	}
}

/// Shakes a transform's position around where it stood when the tween began: every frameMod-th
/// frame it moves to a random offset within the magnitude, the offset shrinking as the tween
/// goes on, and it is back at its place at the end (and at the start).
sealed class ShakeTweenProperty : AbstractTweenProperty
{
	static readonly System.Random random = new System.Random();
	readonly Vector3 magnitude;
	readonly int frameMod;
	readonly bool useLocalProperties;
	Transform transform;
	Vector3 origin;

	public ShakeTweenProperty(Vector3 magnitude, GoShakeType shakeType, int frameMod, bool useLocalProperties)
		: base(shakeType.ToString(), magnitude, false) {
		this.magnitude = magnitude;
		this.frameMod = Math.Max(1, frameMod);
		this.useLocalProperties = useLocalProperties;
	}

	internal override bool prepare(object target, bool isFrom) {
		transform = target as Transform ?? (target as Component)?.transform ?? (target as GameObject)?.transform;
		if (transform == null) {
			Debug.LogWarning("GoTween: a shake needs a Transform target, not " + (target == null ? "null" : target.GetType().Name) + ".");
			return false;
		}
		origin = useLocalProperties ? transform.localPosition : transform.position;
		return true;
	}

	internal override void tick(float t) {
		var p = origin;
		if (t > 0f && t < 1f) {
			if (Time.frameCount % frameMod != 0) return;
			var left = 1f - t;
			p += new Vector3(offset(magnitude.x), offset(magnitude.y), offset(magnitude.z)) * left;
		}
		if (useLocalProperties) transform.localPosition = p;
		else transform.position = p;
	}

	static float offset(float range) { return (float)(random.NextDouble() * 2.0 - 1.0) * range; }

	internal override object add(object a, object b) { return (Vector3)a + (Vector3)b; }
	internal override object lerp(object a, object b, float t) { return Vector3.LerpUnclamped((Vector3)a, (Vector3)b, t); }
}
