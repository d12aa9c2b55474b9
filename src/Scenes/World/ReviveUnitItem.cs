/*
 * One slot in the revive selection row. It holds the UnitVO placed in it and shows that unit as a
 * TowerUnitChip created from a prefab. It also toggles a selector marker and an effect object on
 * request. ReviveUnitManager places, moves and clears units through it.
 */
using System;
using UnityEngine;
using Scenes.World;
using Jalriren.VO;
using Scenes.Shared.UnitList;
using Jalriren.Extensions;
using UnityEngine.UI;
using Scenes.Shared;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using DG.Tweening;

namespace Scenes.World
{
    public class ReviveUnitItem : MonoBehaviour
    {
        [SerializeField]
        private Transform _unitChipContainer = null;

        [SerializeField]
        private GameObject _unitChipPrefab = null;

        [SerializeField]
        private GameObject _selectorGO = null;

        [SerializeField]
        private GameObject _effect = null;

        [SerializeField]
        private Animator _animator = null;

        // ユニットが配置されていない場合はnull
        private UnitVO _unitVO = null;

        // ユニットが配置されていない場合はnull
        public UnitVO unitVO { get { return _unitVO; } }

        public void Select(bool value)
        {
            _selectorGO.SetActive(value);
        }

        /// <summary>
        /// Set adds a chip without clearing the container, so calling it on a filled slot would
        /// leave the old chip in place; ReviveUnitManager places units into empty slots. The
        /// selector is hidden because a filled slot is no longer the next free one.
        /// </summary>
        public void Set(UnitVO unitVO)
        {
            _unitVO = unitVO;

            var unitChipGO = UnityEngine.Object.Instantiate(_unitChipPrefab, _unitChipContainer) as GameObject;
            var unitChip = unitChipGO.GetComponent<TowerUnitChip>();
            unitChip.Initialize(unitVO, OnUnitChipLoaded);

            _selectorGO.SetActive(false);
        }

        /// <summary>
        /// Clearing a slot turns its selector on; during compaction in ReviveUnitManager this
        /// leaves the selector on the last vacated slot, which is the next free one.
        /// </summary>
        public void Remove()
        {
            _unitVO = null;
            _unitChipContainer.DestroyAllChild();
            _selectorGO.SetActive(true);
        }

        public void ActiveEffect(bool active)
        {
            _effect.SetActive(active);
        }

        /// <summary>
        /// Passed to the chip as its load callback, so the slot's in-animation plays only once the
        /// chip reports it has loaded.
        /// </summary>
        private void OnUnitChipLoaded()
        {
            _animator.PlayInAnimation();
        }
    }
}
