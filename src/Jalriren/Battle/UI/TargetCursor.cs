/*
 * A tappable target marker over one battle unit. Initialize stores the click callback, range type
 * and unit and shows the marker. OnClick plays the push animation for the range type; when a
 * callback is set, it schedules Dispose 0.25 seconds later and then calls the callback with the
 * unit. Dispose cancels any pending delayed call before destroying the GameObject, so calling it
 * early does not run the delayed Dispose again.
 */
using System;
using Jalriren.Battle.Unit;
using Jalriren.Util;
using UnityEngine;

namespace Jalriren.Battle.UI
{
    public class TargetCursor : MonoBehaviour
    {
        public enum RANGE_TYPE
        {
            SOLO = 1,
            PT = 2,
            ALL = 3
        }

        private System.Action<BattleUnitBase> _onClick;
        [SerializeField] private Animator _animator;
        private RANGE_TYPE _rangeType;
        private BattleUnitBase _unit;
        IDisposable _destroySubscription;

        /// <summary>
        /// Each call replaces the previous callback, range and unit.
        /// </summary>
        public void Initialize(Action<BattleUnitBase> onClick, RANGE_TYPE rangeType, BattleUnitBase unit)
        {
            _onClick = onClick;
            _rangeType = rangeType;
            _unit = unit;
            gameObject.SetActive(true);
        }

        public void OnClick()
        {
            switch (_rangeType)
            {
                case RANGE_TYPE.SOLO:
                    _animator.Play("TargetCursor_push");
                    break;
                case RANGE_TYPE.PT:
                    _animator.Play("TargetCursor_pt_push");
                    break;
                case RANGE_TYPE.ALL:
                    _animator.Play("TargetCursor_all_push");
                    break;
            }

            // With no callback, the marker only animates and is not destroyed.
            if (_onClick != null)
            {
                // The delay is scheduled before the callback, so the marker still disappears if
                // the callback hides the UI.
                _destroySubscription = Utils.DelayCall(0.25f, this.Dispose, false);
                _onClick(_unit);
            }
        }

        public void Dispose()
        {
            if (_destroySubscription != null)
            {
                _destroySubscription.Dispose();
                _destroySubscription = null;
            }

            if (gameObject != null)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }
}
