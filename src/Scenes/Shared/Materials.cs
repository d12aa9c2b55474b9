/*
 * Holds inspector-assigned materials that other components read from a shared instance.
 */
using UnityEngine;

namespace Scenes.Shared
{
    public class Materials : MonoBehaviour
    {
        public Material grayScele;
        public Material bright;
        public Material sepia;
        public Material battleUnitIcon;//バトル時のみ使用する
        public Material soulMask;
        public Material skillMask;
    }
}
