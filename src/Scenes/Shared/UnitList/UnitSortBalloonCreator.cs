/*
 * Supplies a UnitSortBalloon on demand. The sortBalloon property returns the instance assigned in
 * the inspector when there is one. Otherwise it instantiates the app's unitSortBalloon prefab
 * under _sortBalloonParent, or under this object's transform when that is null, and caches the
 * result. Awake reads the property once so the balloon exists before other code asks for it.
 */
using UnityEngine;
using Jalriren.Core;

namespace Scenes.Shared.UnitList
{
    public class UnitSortBalloonCreator : MonoBehaviour
    {
        [SerializeField] private Transform _sortBalloonParent;

        [Header("↓NULL OK"), SerializeField] private UnitSortBalloon _createdUnitSortBalloon;

        private UnitSortBalloon x_sortBalloon;

        public UnitSortBalloon sortBalloon
        {
            get
            {
                if (x_sortBalloon == null)
                {
                    if (_createdUnitSortBalloon != null)
                    {
                        x_sortBalloon = _createdUnitSortBalloon;
                    }
                    else
                    {
                        _sortBalloonParent = _sortBalloonParent ?? base.transform;
                        x_sortBalloon = UnityEngine.Object.Instantiate<GameObject>(App.prefabs.unitSortBalloon).GetComponent<UnitSortBalloon>();
                        x_sortBalloon.transform.SetParent(_sortBalloonParent, worldPositionStays: false);
                    }
                }
                return x_sortBalloon;
            }
        }

        public void Awake()
        {
            UnitSortBalloon unitSortBalloon = sortBalloon;
        }
    }
}
