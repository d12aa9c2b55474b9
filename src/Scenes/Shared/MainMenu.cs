/*
 * Main menu buttons that load scenes or open dialogs, with lock icons on the garden and mage wars
 * buttons. Initialize has to run first: it stores the optional callback and uses the player's
 * unlock state to show or hide each lock icon and to enable or disable each button. Every
 * navigating handler calls OnClick last so the owner can react, for example by closing the menu.
 * The PlayUnLock methods play a break animation and unlock the button when it finishes.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace Scenes.Shared
{
    public class MainMenu : MonoBehaviour
    {
        // ワールドパレスへ遷移
        public void OnClickWorldButton()
        {
            // The world loader is told whether the World scene is already loaded.
            bool isWorldScene = SceneLoader.Instance.currentSceneName == "World";
            WorldSceneController.LoadWithOpenQuest(null, string.Empty, false, isWorldScene);
            OnClick();
        }

        // マギアガーデンへ遷移
        public void OnClickRoomButton()
        {
            // This uses the same tutorial check as Initialize. The message branch is reached only
            // if the button can be pressed while locked.
            if (App.core.playerVO.IsUnlockTutorial(20)) // マギアガーデン解放条件
            {
                GardenSceneController.LoadMyGarden(null);
            }
            else
            {
                ShortMessage.Show("メインストーリー第一部をクリアすると解放されます");
            }
            OnClick();
        }

        // 魔導戦メニューダイアログへ遷移
        public void OnClickMageWarsButton()
        {
            var mageWarsMenuDialog = Instantiate(_mageWarsMenuDialogPrefab)
                .GetComponent<MageWarsMenuDialog>();
            mageWarsMenuDialog.Initialize();
            DialogManager.Open(mageWarsMenuDialog, true, false);
            OnClick();
        }

        // 魔導戦の無効ボタンを押すとメッセージを出す
        public void OnClickDisableMageWarsButton()
        {
            // If no clan battle master returns true from IsAvailable with DateTime.MinValue, the
            // "not being held" message is shown. Otherwise the required clan rank is shown.
            var vo = MasterVO.Instance.clan_battle_masters.FirstOrDefault(a => a.IsAvailable(DateTime.MinValue));
            if(vo == null)
            {
                ShortMessage.Show("魔導戦は現在開催されていません");
            }
            else
            {
                // No navigation happens here, so OnClick is not invoked, unlike the other
                // handlers.
                ShortMessage.Show("RANK" + App.core.gameInfoVO.unlock_clan_rank + "で解放されます");
            }
        }

        // ショップへ遷移
        public void OnClickShopButton()
        {
            ShopSceneController.Load(null, 0);
            OnClick();
        }

        // ガチャへ遷移
        public void OnClickGachaButton()
        {
            GachaSceneController.Load(-1);
            OnClick();
        }

        // ユニット一覧へ遷移
        public void OnClickUnitButton()
        {
            UnitSceneController.Load(string.Empty, 0, null);
            OnClick();
        }

        [SerializeField]
        Button _roomButton;

        [SerializeField]
        GameObject _eventRoomGO;

        [SerializeField]
        Animator _roomButtonLockIconAnimator;

        [SerializeField]
        Button _mageButton;

        [SerializeField]
        Animator _mageButtonLockIconAnimator;

        [SerializeField]
        SEData _lockBreakSE;

        [SerializeField]
        GameObject _mageWarsMenuDialogPrefab;


        /// <summary>
        /// This is the optional callback from Initialize. OnClick checks it for null before calling
        /// it.
        /// </summary>
        Action _onClick;


        public void Initialize(Action onClick = null)
        {
            _onClick = onClick;

            // Each button is interactable exactly when its lock icon is hidden, so the icon's
            // active state drives the button.
            _roomButtonLockIconAnimator.gameObject.SetActive(!App.core.playerVO.IsUnlockTutorial(20));
            _roomButton.interactable = !_roomButtonLockIconAnimator.gameObject.activeSelf;

            _mageButtonLockIconAnimator.gameObject.SetActive(!App.core.playerVO.belongToClan);
            _mageButton.interactable = !_mageButtonLockIconAnimator.gameObject.activeSelf;

            // The event room marker appears only when the garden is unlocked and an event garden
            // shop exists.
            _eventRoomGO.gameObject.SetActive(_roomButton.interactable && GardenObjectMasterVO.HasEventGardenShop());
        }

        // マギアガーデンのロックが解除された時のアニメーション
        public void PlayUnLockRoomAnim()
        {
            SoundManager.Instance.PlaySE(_lockBreakSE);
            // When the LockBreak animation ends, the callback hides the icon and enables the
            // button. Until then the button keeps its locked state.
            StartCoroutine(_roomButtonLockIconAnimator.PlayAndCallback("LockBreak", onEnd: () =>
            {
                _roomButtonLockIconAnimator.gameObject.SetActive(false);
                _roomButton.interactable = true;
            }));
        }

        // 魔導戦のロックが解除された時のアニメーション
        public void PlayUnLockMageAnim()
        {
            SoundManager.Instance.PlaySE(_lockBreakSE);
            // The icon is activated first because an inactive GameObject's Animator does not play.
            // Initialize hides this icon when the player already belongs to a clan.
            _mageButtonLockIconAnimator.gameObject.SetActive(true);
            StartCoroutine(_mageButtonLockIconAnimator.PlayAndCallback("LockBreak", onEnd: () =>
            {
                _mageButtonLockIconAnimator.gameObject.SetActive(false);
                _mageButton.interactable = true;
            }));
        }

        void OnClick()
        {
            if (_onClick == null) { return; }
            _onClick();
        }
    }
}
