/*
 * GameObject helpers that find descendants by name, optionally as a given MonoBehaviour type,
 * re-run enable logic by toggling active state, and cast to RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public static class GameObjectExtensions
{
    public static GameObject FindDeep(this GameObject self, string name, bool includeInactive = false)
    {
        var transforms = self.GetComponentsInChildren<Transform>(includeInactive);

        foreach (var t in transforms)
        {
            // Unlike the Component overload, the object itself is included, so its own name can
            // match first.
            if (t.name == name)
            {
                return t.gameObject;
            }
        }

        return null;
    }

    public static T FindDeep<T>(this GameObject self, string name, bool includeInactive = false)
        where T : MonoBehaviour
    {
        var mbs = self.GetComponentsInChildren<T>(includeInactive);

        foreach (var t in mbs)
        {
            if (t.gameObject.name == name)
            {
                return t;
            }
        }

        return null;
    }
    
    public static void Refresh( this GameObject self )
    {
    	// The object ends up active even if it started inactive, and when it was active the pair
    	// triggers OnDisable and then OnEnable.
    	self.SetActive( false );
    	self.SetActive( true );
    }
    
    public static RectTransform GetRectTransform(this GameObject self)
    {
        return self.transform as RectTransform;
    }
}
