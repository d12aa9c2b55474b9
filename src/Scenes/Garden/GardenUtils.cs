/*
 * Converts between three coordinate spaces used by the garden. Calculate2D and Calculate3D are
 * inverses when y equals Garden3DWorldY: anchored (x, y) maps to (x/k, 1000, 2y/k) and back, with
 * k = PerseConficient. The grid helpers negate z, and Calculate2DFromGrid projects cells to 32 by
 * 16 offsets: cell (1,0) gives (32,-16).
 */
using UnityEngine;

namespace Scenes.Garden
{
    public class GardenUtils : MonoBehaviour
    {
        public static UnityEngine.Vector2 Calculate2D(Vector3 position)
        {
            Vector2 returnPos = new Vector2(position.x, (position.z + position.y - Garden3DWorldY) / 2f) * PerseConficient;
            return returnPos;
        }

        static float Sin45 = 0.42435244f;
        static float Cos45 = 0.66088974f;

        static float Garden3DWorldY = 1000.0f;
        public static float PerseConficient = 45.254833f;

        public static Vector3 Calculate3D(Vector2 anchoredPos)
        {
            Vector3 returnPos = new Vector3(anchoredPos.x, 0f, anchoredPos.y * 2f) / PerseConficient;
            returnPos.y = Garden3DWorldY;
            return returnPos;
        }

        public static Vector2 CalculateGridFrom3D(Vector3 localPosition)
        {
            return new Vector2(localPosition.x, -localPosition.z);
        }

        public static Vector3 Calculate3DFromGrid(Vector2 gridPos)
        {
            return new Vector3(gridPos.x, 0, -gridPos.y);
        }

        public static Vector2 Calculate2DFromGrid(Vector2 gridPos)
        {
            float wd = 32f;
            float hd = 16f;

            return new Vector3(gridPos.x * wd - gridPos.y * wd, -gridPos.x * hd - gridPos.y * hd);
        }

        /// <summary>
        /// Rotates a local xz offset by the stored coefficients onto the world xz plane, with y
        /// always 0.
        /// </summary>
        public static Vector3 CalcWorldPosFromLocalPos(float localPosX, float localPosZ)
        {
            return new Vector3(localPosX * Cos45 - localPosZ * Sin45, 0.0f, localPosX * Sin45 + localPosZ * Cos45);
        }
    }
}
