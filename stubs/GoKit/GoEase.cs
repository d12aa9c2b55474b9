// Stand-in for GoKit's ease curves: maps a tween's linear progress (0 to 1) to the eased
// progress with the usual in/out curves (Back and Bounce overshoot or rebound as their names say).
using System;

static class GoEase
{
	const float BackOvershoot = 1.70158f;

	internal static float evaluate(GoEaseType type, float t) {
		switch (type) {
			case GoEaseType.BackIn: return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
			case GoEaseType.BackOut: { var u = t - 1f; return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f; }
			case GoEaseType.BounceOut: return bounceOut(t);
			case GoEaseType.CircOut: { var u = t - 1f; return (float)Math.Sqrt(Math.Max(0f, 1f - u * u)); }
			case GoEaseType.CubicIn: return t * t * t;
			case GoEaseType.CubicOut: { var u = t - 1f; return u * u * u + 1f; }
			case GoEaseType.ExpoIn: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
			case GoEaseType.ExpoOut: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case GoEaseType.QuartOut: { var u = t - 1f; return 1f - u * u * u * u; }
			case GoEaseType.QuintIn: return t * t * t * t * t;
			case GoEaseType.QuintOut: { var u = t - 1f; return u * u * u * u * u + 1f; }
			default: return t;
		}
	}

	/// Four falling parabolas, each bounce lower than the one before, landing at 1.
	static float bounceOut(float t) {
		const float k = 7.5625f;
		if (t < 1f / 2.75f) return k * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}
}
