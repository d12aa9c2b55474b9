using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class TransformExtensions
{
    public static void DestroyAllChild(this Transform self)
    {
        self.DestroyAllChild(new List<string>());
    }

    /// <summary>
    /// Children named exceptName are kept; an empty name keeps none.
    /// </summary>
    public static void DestroyAllChild(this Transform self, string exceptName)
    {
        self.DestroyAllChild(new List<string> { exceptName });
    }

    /// <summary>
    /// Destroys every child whose name is not in exceptNames, such as a template the list is
    /// cloned from. Destroy runs at the end of the frame, as Object.Destroy does.
    /// </summary>
    public static void DestroyAllChild(this Transform self, List<string> exceptNames)
    {
        var children = new List<Transform>();
        for (int i = 0; i < self.childCount; i++)
        {
            children.Add(self.GetChild(i));
        }

        foreach (var child in children)
        {
            if (!exceptNames.Contains(child.name))
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
    }

    public static void SetLocalScaleX(this Transform self, float x)
    {
        var scale = self.localScale;
        scale.x = x;
        self.localScale = scale;
    }

    /// <summary>
    /// Hands an event on up the hierarchy: action runs on each handler of type T of the nearest
    /// ancestor that has one, as Unity's own events bubble to the first object that handles them.
    /// </summary>
    public static void DoParentEventSystemHandler<T>(this Transform self, Action<T> action) where T : IEventSystemHandler
    {
        for (var parent = self.parent; parent != null; parent = parent.parent)
        {
            var handled = false;
            foreach (var component in parent.GetComponents<Component>())
            {
                if (component is T)
                {
                    action((T)(object)component);
                    handled = true;
                }
            }
            if (handled)
            {
                return;
            }
        }
    }
}
