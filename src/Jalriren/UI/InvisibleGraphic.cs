/*
 * Keeps a Graphic's raycast area while emitting no vertices, so nothing is drawn.
 */
using UnityEngine.UI;

namespace Jalriren.UI
{
    public class InvisibleGraphic : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);
            vh.Clear();
        }
    }
}
