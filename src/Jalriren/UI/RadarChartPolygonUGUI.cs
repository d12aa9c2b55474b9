using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
    /// <summary>
    /// Radar chart: a filled polygon with one corner per axis. Axis 0 points straight up and the
    /// others follow clockwise at equal angles; each corner lies at its volume (0 to 1) of the way
    /// from the centre of the rect to its edge. SetVolume only stores the value; the mesh is
    /// rebuilt when the graphic is next redrawn.
    /// </summary>
    public class RadarChartPolygonUGUI : MaskableGraphic
    {
        [SerializeField]
        private float[] _volumes = new float[6];

        public void SetVolume(int index, float volume)
        {
            _volumes[index] = volume;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            var rect = rectTransform.rect;
            var center = rect.center;
            var radius = Mathf.Min(rect.width, rect.height) * 0.5f;
            var count = _volumes.Length;

            // Vertex 0 is the centre; vertex i + 1 is the corner of axis i.
            vh.AddVert(center, color, Vector2.zero);
            for (int i = 0; i < count; i++)
            {
                var angle = Mathf.PI * 0.5f - 2f * Mathf.PI * i / count;
                var corner = center + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius * _volumes[i];
                vh.AddVert(corner, color, Vector2.zero);
            }
            for (int i = 0; i < count; i++)
            {
                vh.AddTriangle(0, i + 1, (i + 1) % count + 1);
            }
        }
    }
}
