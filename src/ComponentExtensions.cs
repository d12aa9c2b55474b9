/*
 * Component helpers for a recursive child search by name, a RectTransform cast, and DOTween alpha
 * fades on a CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public static class ComponentExtensions
{
    public static GameObject FindDeep(this Component self, string name, bool includeInactive = false)
    {
        var transforms = self.GetComponentsInChildren<Transform>(includeInactive);

        foreach (var t in transforms)
        {
            // The component's own transform is skipped, so only descendants can match, and the
            // first hit in GetComponentsInChildren order wins.
            if (t != self.transform && t.name == name)
            {
                return t.gameObject;
            }
        }

        return null;
    }

    public static RectTransform GetRectTransform(this Component self)
    {
        // Returns null when the transform is a plain Transform.
        return self.transform as RectTransform;
    }
    
    public static Tweener FadeOut( this CanvasGroup canvasGroup, float duration)
      {
          return canvasGroup.DOFade( 0f, duration);
      }  
      public static Tweener FadeIn( this CanvasGroup canvasGroup, float duration)
      {
          return canvasGroup.DOFade( 1f, duration);
      }
}
