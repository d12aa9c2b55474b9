/*
 * Profile dialog that shows the player's face icon, clan, name, ID and rank progress. Two toggles
 * open a unit icon screen or a title screen on top of it. Opening either screen hides the active
 * modal and slides the window up 40 units. ReturnFromScreenAction runs on return or decision: it
 * slides the window back, shows the modal, rebuilds the face icon from player data and clears both
 * toggles.
 */
using System;
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home
{
    public class ProfileDialog : DialogBase
    {
        [SerializeField] private ProfileFaceIconCreator _faceIconCreator;
        [SerializeField] private Text _playerNameText;
        [SerializeField] private Text _playerIdText;
        [SerializeField] private Text _playerExpText;
        [SerializeField] private Image _playerExpGaugeImage;
        [SerializeField] private ClanInfo _clanInfo;
        [SerializeField] private RectTransform _windowRt;

        [SerializeField] private GameObject _nameChangeDialogPrefab;
        [SerializeField] private GameObject _profileUnitScreenPrefab;
        [SerializeField] private GameObject _titleSelectScreenPrefab;

        [SerializeField] private Toggle _iconChangeToggle;
        [SerializeField] private Toggle _titleSelectToggle;
        
        [SerializeField] private GameObject _titleNotInterActiveButtonGO;
        [SerializeField] private GameObject _badgeGO;


        /// <summary>
        /// Callbacks from Initialize. They must be set before a name change, screen decision or
        /// return, which invoke them without null checks.
        /// </summary>
        private Action _onChangeName;
        private Action _onChangeIcon;
        private Action _updatetitleBadge;

        private ScreenBase _currentScreen;
        private GoTween _currentTween;

        public void OnClickChangeName()
        {
            // Once the name dialog reports a change, the name text is refreshed from player data
            // before onChangeName runs.
            var nameChangeDialog = Instantiate(_nameChangeDialogPrefab).GetComponent<NameChangeDialog>();
            nameChangeDialog.Initialize(() =>
            {
                _playerNameText.text = App.core.playerVO.name;
                _onChangeName();
            });
            DialogManager.Open(nameChangeDialog);
        }

        public void Initialize(Action onChangeName, Action onChangeIcon, Action updateTitleBadge)
        {
            _onChangeName = onChangeName;
            _onChangeIcon = onChangeIcon;
            _updatetitleBadge = updateTitleBadge;
            // The badge shows while ShownData reports a title that has not been shown yet.
            _badgeGO.SetActive(ShownData.HasNotShownTitle());

            var playerVO = App.core.playerVO;
            _faceIconCreator.Create(playerVO);

            // Clan info shows only for a clan member whose clan code exists in ClanMasterDic.
            if (playerVO.belongToClan && MasterVO.Instance.ClanMasterDic.ContainsKey(playerVO.clan_code))
            {
                _clanInfo.gameObject.SetActive(true);
                _clanInfo.Set(playerVO.clan_code);
            }
            else
            {
                _clanInfo.gameObject.SetActive(false);
            }

            _playerNameText.text = playerVO.name;
            _playerIdText.text = "ID: " + playerVO.display_id;
            
            var currentExp = playerVO.current_rank_exp;
            var nextExp = PlayerRankMasterVO.NextRankExp(playerVO.rank);
            // At or above MaximumRank the text is empty. For example, 30 of 120 exp shows "next
            // 30/120" and fills the gauge to 0.25. Multiplying by 1f keeps that division
            // fractional, and a zero nextExp gives an empty gauge.
            _playerExpText.text = PlayerRankMasterVO.MaximumRank <= playerVO.rank ? string.Empty : $"next {currentExp}/{nextExp}";
            _playerExpGaugeImage.fillAmount = nextExp == 0 ? 0f : 1f * currentExp / nextExp;

            // With no item of kind 100, the title toggle is disabled and a separate button is
            // shown whose click only displays a short message.
            var containsTitle = App.core.items.Exists(a => a.master.kind == 100);
            _titleSelectToggle.interactable = containsTitle;
            _titleNotInterActiveButtonGO.SetActive(!containsTitle);
        }

        private void TweenContent(Vector2 toPos)
        {
            // Destroying the previous tween keeps two tweens from moving the window at once.
            DisposeTween();

            _currentTween = _windowRt.anchoredPositionTo(0.25f, toPos, GoEaseType.Linear);
            _currentTween.play();
        }

        public void OnClickNotHaveTitleButton()
        {
            ShortMessage.Show("勲章を所持していません");
        }

        private void DisposeTween()
        {
            if (_currentTween != null)
            {
                _currentTween.destroy();
                _currentTween = null;
            }
        }

        public void OnChangeIconChangeToggle()
        {
            // Turning the toggle off while a screen is open closes that screen and restores the
            // dialog. Turning it off otherwise does nothing.
            if (!_iconChangeToggle.isOn)
            {
                if (_currentScreen != null)
                {
                    ScreenManager.Return();
                    ReturnFromScreenAction();
                }
                return;
            }

            SoundManager.Instance.PlaySharedSE(Jalriren.Sound.SharedSEContainer.KIND.SELECT);
            OpenChangeIcon();
        }

        private void OpenChangeIcon()
        {
            // The modal stays hidden while the screen is open, and ReturnFromScreenAction shows it
            // again.
            DialogManager.instance.currentActiveModal.gameObject.SetActive(false);
            TweenContent(Vector2.up * 40);

            // Selecting a unit previews its face icon. Deciding restores the dialog and then
            // reports through onChangeIcon.
            _currentScreen = Instantiate(_profileUnitScreenPrefab).GetComponent<ProfileUnitScreen>();
            (_currentScreen as ProfileUnitScreen).Initialize(ReturnFromScreenAction, (unitVO) =>
            {
                _faceIconCreator.faceIcon.LoadAndSetFaceIcon(unitVO.face_icon_image_path);
            }, () =>
            {
                ReturnFromScreenAction();
                _onChangeIcon();
            });
            ScreenManager.Open(_currentScreen, false, true, true);
        }

        public void OnChangeTitleChangeToggle()
        {
            if (!_titleSelectToggle.isOn)
            {
                if (_currentScreen != null)
                {
                    ScreenManager.Return();
                    ReturnFromScreenAction();
                }
                return;
            }

            SoundManager.Instance.PlaySharedSE(Jalriren.Sound.SharedSEContainer.KIND.SELECT);
            OpenTitleSelectScreen();
        }

        private void OpenTitleSelectScreen()
        {
            DialogManager.instance.currentActiveModal.gameObject.SetActive(false);
            TweenContent(Vector2.up * 40);

            // A null title, which comes from the list's no-title entry, previews an empty frame
            // path. Deciding a title also reports through onChangeIcon.
            _currentScreen = Instantiate(_titleSelectScreenPrefab).GetComponent<TitleSelectScreen>();
            (_currentScreen as TitleSelectScreen).Initialize(ReturnFromScreenAction, (title) =>
            {
                var titleImagePath = title != null ? title.imagePath : string.Empty;
                _faceIconCreator.faceIcon.LoadAndSetFrame(titleImagePath);
            }, () =>
            {
                ReturnFromScreenAction();
                _onChangeIcon();
            });
            ScreenManager.Open(_currentScreen, false, true, true);
        }

        public void ReturnFromScreenAction()
        {
            TweenContent(Vector2.zero);
            DialogManager.instance.currentActiveModal.gameObject.SetActive(true);
            // Rebuilding from player data replaces any unconfirmed preview with what the player
            // data holds.
            _faceIconCreator.Create(App.core.playerVO);
            _iconChangeToggle.isOn = false;
            _titleSelectToggle.isOn = false;
            _updatetitleBadge();
            _badgeGO.SetActive(ShownData.HasNotShownTitle());
        }
    }
}
