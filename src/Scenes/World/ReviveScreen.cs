/*
 * Lets the player pick tower units to revive and sends the choice to the tower proxy. Initialize
 * fills the unit scroll list in revive mode and resets ReviveUnitManager, which holds the picked
 * units in its slots. Each tap on a list item toggles that unit there, within the game-wide revive
 * cap. The decide button passes the matching tower unit entries to towerProxy.ReviveUnit. Its
 * callback runs the effect coroutine, which ends by returning from the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Scenes.World;
using Jalriren.VO;
using Scenes.Shared.UnitList;
using Jalriren.Extensions;
using UnityEngine.UI;
using Scenes.Shared;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;

namespace Scenes.World
{
    public class ReviveScreen : ScreenBase
    {
        [SerializeField]
        private TowerUnitScrollView _unitScrollView = null;

        [SerializeField]
        private ReviveUnitManager _unitManager = null;

        [SerializeField]
        private SEData _resurrectionSE;

        private TowerVO _towerVO;

        private Action _onClose;

        protected override void Dispose()
        {
            // _onClose is invoked before base.Dispose, so Initialize must have run with a callback
            // before this screen is disposed.
            _onClose();
            base.Dispose();
        }

        public void Initialize(TowerVO towerVO, Action onClose)
        {
            _towerVO = towerVO;
            _onClose = onClose;

            _unitScrollView.Initialize(towerVO.masterVO, towerVO.units, OnClickUnitItem, forRevive: true);
            _unitScrollView.Show();

            // The manager's list is recreated here, so earlier picks are dropped; AddUnit,
            // RemoveUnit and ItemCount all need this call first.
            _unitManager.Initialize();
        }

        private void OnClickUnitItem(TowerUnitItemData data)
        {
            var unitVO = data.unitVO;
            // The new state is the opposite of the item's current one. It is written back at the
            // end only when the manager accepts the change, so a refused add leaves the item
            // unselected.
            var selected = !data.IsSelected;

            if (selected)
            {
                // Example: with a cap of 3 and three units already picked, a fourth tap shows a
                // short message and returns without touching the manager or the item.
                if (_unitManager.UnitVOs.Count() >= App.core.gameInfoVO.max_revivable_tower_unit_count)
                {
                    ShortMessage.Show("これ以上ユニットを追加できません");
                    return;
                }

                _unitManager.AddUnit(unitVO);
            }
            else
            {
                _unitManager.RemoveUnit(unitVO);
            }

            data.IsSelected = selected;
        }

        public void OnClickDecideButton()
        {
            if(_unitManager.ItemCount == 0)
            {
                ShortMessage.Show("ユニットを選択してください");
                return;
            }

            // ReviveUnit is given the tower's own unit entries, so the picked UnitVOs are matched
            // to them through unit_id.
            var unitIds = _unitManager.UnitVOs.Select(a => a.id);
            var towerUnitVOs = _towerVO.units.Where(a => unitIds.Contains(a.unit_id)).ToList();
            App.proxy.towerProxy.ReviveUnit(_towerVO, towerUnitVOs, () =>
            {
                // The effect only starts once the proxy calls back.
                StartCoroutine(StartEffectAnimation());
            });
        }

        private IEnumerator StartEffectAnimation()
        {
            _unitManager.ShowEffect();
            CanvasModal.Instance.Show();// 操作も停止する
            SoundManager.Instance.PlaySE(_resurrectionSE);
            // Effects stay visible and input stays blocked for 1.5 seconds before the message and
            // the return.
            yield return new WaitForSeconds(1.5f);
            _unitManager.HideEffect();
            ShortMessage.Show("魔神の回復が完了しました");
            // The modal is hidden only after ScreenManager.Return, so input stays blocked through
            // the return call.
            ScreenManager.Return();
            CanvasModal.Instance.Hide();// 操作を戻す
        }
    }
}
