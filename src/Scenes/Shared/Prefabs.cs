/*
 * Exposes inspector-assigned prefab references for other components to instantiate.
 */
using UnityEngine;

namespace Scenes.Shared
{
    public class Prefabs : MonoBehaviour
    {
        public GameObject itemIcon;
        public GameObject skillIcon;
        public GameObject unitIcon;
        public GameObject unitSortBalloon;
    }
}
