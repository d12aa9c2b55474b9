/*
 * Applies a chosen sorting layer and order to this object's Renderer once at Start, in the editor
 * too.
 */
using UnityEngine;

namespace Jalriren.Util
{
    [ExecuteInEditMode]
    public class SortingLayer : MonoBehaviour
    {
        [SortingLayerName(true)]
        public string layerName = "Default";

        public int sortingOrder = 0;

        void Start()
        {
            Renderer renderer = GetComponent<Renderer>();

            if (renderer == null)
            {
                return;
            }

            // A null name leaves the renderer's layer unchanged; the order is set either way.
            if (layerName != null)
            {
                renderer.sortingLayerName = layerName;
            }

            renderer.sortingOrder = sortingOrder;
        }
    }
}
