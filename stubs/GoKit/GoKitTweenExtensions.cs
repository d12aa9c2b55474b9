// Stand-in for GoKit's GoKitTweenExtensions: the shortcuts that start a one-property tween.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens of one property of a transform, graphic or material, started at once through Go.to;
/// each runs from the current value to endValue (or by endValue when isRelative) over duration
/// seconds, along easeType. Put in a flow or chain, a tween is run by it instead.
/// </summary>
public static class GoKitTweenExtensions
{
    public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, GoEaseType easeType = GoEaseType.Linear, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative).setEaseType(easeType));
    }

    public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
    }

    /// <summary>
    /// Tweens the local rotation, given as euler angles.
    /// </summary>
    public static GoTween localRotationTo(this Transform self, float duration, Vector3 endValue, GoEaseType easeType = GoEaseType.Linear, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().vector3Prop("localEulerAngles", endValue, isRelative).setEaseType(easeType));
    }

    public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, GoEaseType easeType = GoEaseType.Linear, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative).setEaseType(easeType));
    }

    /// <summary>
    /// Scales all three axes to endValue.
    /// </summary>
    public static GoTween scaleTo(this Transform self, float duration, float endValue, GoEaseType easeType = GoEaseType.Linear, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative).setEaseType(easeType));
    }

    public static GoTween shake(this Transform self, float duration, Vector3 shakeMagnitude, GoShakeType shakeType, int frameMod, bool useLocalProperties)
    {
        return Go.to(self, duration, new GoTweenConfig().shake(shakeMagnitude, shakeType, frameMod, useLocalProperties));
    }

    public static GoTween anchoredPositionTo(this RectTransform self, float duration, Vector2 endValue, GoEaseType easeType = GoEaseType.Linear, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().vector2Prop("anchoredPosition", endValue, isRelative).setEaseType(easeType));
    }

    public static GoTween sizeDeltaTo(this RectTransform self, float duration, Vector2 endValue, GoEaseType easeType = GoEaseType.Linear)
    {
        return Go.to(self, duration, new GoTweenConfig().sizeDelta(endValue).setEaseType(easeType));
    }

    public static GoTween colorTo(this Graphic self, float duration, Color endValue)
    {
        return Go.to(self, duration, new GoTweenConfig().colorProp("color", endValue));
    }

    /// <summary>
    /// Tweens the material's colour named colorName (such as "_Color").
    /// </summary>
    public static GoTween colorTo(this Material self, float duration, Color endValue, string colorName)
    {
        return Go.to(self, duration, new GoTweenConfig().materialColor(endValue, colorName));
    }
}
