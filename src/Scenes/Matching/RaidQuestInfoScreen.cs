/*
 * Builds the raid quest info screen. Initialize looks up the raid master from the quest's first
 * target code. It loads the enemy chip asynchronously and fills in the required item, the enemy
 * text, the attribute barrier and two drop lists, one for the organizer and one for entrants.
 * Update keeps the scroll arrows in step with each scroll position. Recruiting runs as a chain of
 * callbacks: RaidTicketDialog, then OpenPartyEditForRecruit, then PartyEditScreen, then
 * GoExpeditionAction, then matchingProxy.Create, which on success opens RaidLobbyScreen.
 * Initialize must run before any click handler, because they all read _raidMasterVO or
 * _questMasterVO. Dispose cancels a chip load that is still pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.UI;
using Jalriren.SceneController;
using Scenes.Shared.Icon;
using Scenes.Shared.UnitList;

namespace Scenes.Matching
{
    public class RaidQuestInfoScreen : ScreenBase
    {
        [SerializeField] Text _titleText;
        [SerializeField] Transform _enemyChipParent;            //<! 敵のチップの親
        [SerializeField] GameObject _dropItemIconPrefab;        //<! ドロップアイテムアイコンのプレハブ
        [SerializeField] ScrollRect _organizerDropItemListScrollRect;
        [SerializeField] GameObject _organizerDropItemLeftArrow;
        [SerializeField] GameObject _organizerDropItemRightArrow;
        [SerializeField] GameObject _organizerNonDropTextGO;
        [SerializeField] ScrollRect _entrantDropItemListScrollRect;
        [SerializeField] GameObject _entrantDropItemLeftArrow;
        [SerializeField] GameObject _entrantDropItemRightArrow;
        [SerializeField] GameObject _entrantNonDropTextGO;
        [SerializeField] Transform _requiredCostIconParent;     //<! 必要アイテム数表示の親
        [SerializeField] GameObject _requiredCostIconPrefab;    //<! 必要アイテムのアイコンプレハブ
        [SerializeField] Text _requiredCostNumText;            //<! 必要アイテム数
        [SerializeField] Text _enemyNameText;                   //<! 敵の名前
        [SerializeField] Text _enemyDescriptionText;            //<! 敵の説明
        [SerializeField] ScrollRect _enemyDescriptionScrollRect;//<! 敵の説明のスクロールレクト
        [SerializeField] GameObject _enemyDescriptionUpArrow;   //<! 敵の説明の上矢印
        [SerializeField] GameObject _enemyDescriptionDownArrow; //<! 敵の説明の下矢印
        [SerializeField] GameObject _tipsDialogPrefab;          //<! Tipsダイアログのプレハブ
        [SerializeField] GameObject _setSecretWordDialog;       //<! 秘密の言葉設定ダイアログのプレハブ
        [SerializeField] GameObject _raidTicketDialog;          //<! レイド募集ダイアログ
        [SerializeField] GameObject _partyEditScreenPrefab;     //<! 隊列編成画面のプレハブ
        [SerializeField] GameObject _raidLobbyScreenPrefab;     //<! レイド募集画面のプレハブ
		[SerializeField] AttrIcon _attrBarrierAttrIcon;			//<! 属性バリアのアイコン
        [SerializeField] Button _recruitButton;                 //<! レイド募集ボタン

        QuestMasterVO _questMasterVO;
        RaidMasterVO _raidMasterVO;
        /// <summary>
        /// Set in Initialize and run by onReturnClick before the base return action.
        /// </summary>
        System.Action _onCloseCallback;
        /// <summary>
        /// Handle to the enemy chip load, kept so Dispose can cancel it if the screen closes before
        /// the asset arrives.
        /// </summary>
        IDisposable _loadChipSubscription;

        /// <summary>
        /// ドロップアイテムアイコンのサイズ
        /// </summary>
        protected float DROP_ITEM_ICON_SIZE = 91.44f;

        /// <summary>
        /// A drop list with at least this many icons becomes horizontally scrollable and shows its
        /// arrows. With fewer icons the list stays fixed and the arrows stay hidden.
        /// </summary>
        protected const int DISP_ARROR_NUM = 6;

        /// <summary>
        /// Wraps the base action so the caller's close callback runs first and the normal return
        /// follows; with no callback only the base action runs.
        /// </summary>
        public override Action onReturnClick
        {
            get
            {
                return () => { _onCloseCallback?.Invoke(); base.onReturnClick(); };
            }
        }

        public void Initialize(QuestMasterVO questMasterVO, Action onCloseCallback)
        {
            _questMasterVO = questMasterVO;
            _onCloseCallback = onCloseCallback;
            // The first target code is parsed as an int key into RaidMasterDic. A non-numeric code
            // throws FormatException and an unknown key throws KeyNotFoundException.
            _raidMasterVO = MasterVO.Instance.RaidMasterDic[int.Parse(_questMasterVO.target_codes[0])];
            _titleText.text = _questMasterVO.areaMaster.name + "/" + _questMasterVO.name;

            // The callback runs later. Unity's overloaded == makes a destroyed screen compare
            // equal to null, so no chip is created under a closed screen.
            _loadChipSubscription = SceneLoader.Instance.LoadAssetBundleAsync(_raidMasterVO.enemyUnitMaster.chip_path, asset => {
				if (gameObject != null){
                    var newChip = ChipController.Create(asset as GameObject, _enemyChipParent, 1, false, "wait");
                    newChip.SetSortingGroup("GlobalMenu");
                    // Stopping the animation is deferred one frame. The null check covers the chip
                    // being destroyed in between.
                    Utils.NextFrameCall(() => {
                        if (newChip != null){
                            newChip.StopAnimation(true);
                        }
                    });
				}
			});

            var requiredCostIcon = Instantiate(_requiredCostIconPrefab).GetComponent<ItemIcon>();
            requiredCostIcon.Initialize(_raidMasterVO.required_item_code, 128f);
            requiredCostIcon.transform.SetParent(_requiredCostIconParent, false);
            // "N0" adds group separators with no decimals, so 1200 shows as "1,200" under a
            // culture that uses commas.
            _requiredCostNumText.text = _raidMasterVO.required_item_num.ToString("N0");

            _enemyNameText.text = _raidMasterVO.enemyUnitMaster.name;
            _enemyDescriptionText.text = _raidMasterVO.enemyUnitMaster.description;

			// Only a real barrier kind is passed to the icon. For NON the icon's whole parent is
			// hidden, along with anything else under it.
			if (_raidMasterVO.enemyUnitMaster.attribute_barrier_kind != (int)GameInfoVO.ATTR.NON){
				_attrBarrierAttrIcon.Set((GameInfoVO.ATTR)_raidMasterVO.enemyUnitMaster.attribute_barrier_kind);
			}
			else{
				// 無い場合は無効化
				_attrBarrierAttrIcon.transform.parent.gameObject.SetActive(false);
			}

            // Builds the entrant list first, then the organizer list. Each call fills only its own
            // scroll content, so the order between them does not matter.
            this.CreateDropItemList(_raidMasterVO.enemyGroupMaster, false);
            this.CreateDropItemList(_raidMasterVO.enemyGroupMaster, true);

            // Uses the child count right after building, and the money icon counts too. For
            // example, money plus 5 drops makes 6 children, so the list scrolls and both arrows
            // start visible.
            _organizerDropItemListScrollRect.horizontal = _organizerDropItemListScrollRect.content.childCount >= DISP_ARROR_NUM;
            _organizerDropItemLeftArrow.SetActive(_organizerDropItemListScrollRect.horizontal);
            _organizerDropItemRightArrow.SetActive(_organizerDropItemListScrollRect.horizontal);

            _entrantDropItemListScrollRect.horizontal = _entrantDropItemListScrollRect.content.childCount >= DISP_ARROR_NUM;
            _entrantDropItemLeftArrow.SetActive(_entrantDropItemListScrollRect.horizontal);
            _entrantDropItemRightArrow.SetActive(_entrantDropItemListScrollRect.horizontal);

            // Enabled when the held count is at least the requirement; 3 held against 3 required
            // enables it. OnClickDisableBattleButton covers taps while it is disabled.
            _recruitButton.interactable = (MasterVO.Instance.ItemMasterDic[_raidMasterVO.required_item_code].have_num >=
                                          _raidMasterVO.required_item_num);
        }

        /// <summary>
        /// Runs every frame. A drop list's arrows are updated only while it is scrollable, so the
        /// values set in Initialize hold otherwise. The left arrow shows away from the left edge (x
        /// &gt; 0) and the right arrow shows before the right end (x &lt; 1). The description uses
        /// 0.01 and 0.99 margins because normalized y is 1 at the top and 0 at the bottom: down
        /// shows until the bottom is reached and up shows once it leaves the top.
        /// </summary>
        void Update()
        {
            if (_organizerDropItemListScrollRect.horizontal)
            {
                var scrollX = _organizerDropItemListScrollRect.normalizedPosition.x;
                _organizerDropItemLeftArrow.SetActive(scrollX > 0f);
                _organizerDropItemRightArrow.SetActive(scrollX < 1f);
            }

            if (_entrantDropItemListScrollRect.horizontal)
            {
                var scrollX = _entrantDropItemListScrollRect.normalizedPosition.x;
                _entrantDropItemLeftArrow.SetActive(scrollX > 0f);
                _entrantDropItemRightArrow.SetActive(scrollX < 1f);
            }

            _enemyDescriptionDownArrow.SetActive(_enemyDescriptionScrollRect.normalizedPosition.y > 0.01f);
            _enemyDescriptionUpArrow.SetActive(_enemyDescriptionScrollRect.normalizedPosition.y < 0.99f);
        }

        /// <summary>
        /// Keeps OWNER drops for the organizer or MEMBER drops for entrants, plus COMPLETE and
        /// SPECIALNOW drops for both. OrderByDescending on a bool puts true first, so COMPLETE
        /// drops come first, then SPECIALNOW, then the rest. Distinct removes entries that are
        /// equal under the type's default equality.
        /// </summary>
        void CreateDropItemList(EnemyGroupMasterVO enemyGroupVO, bool isOrganizer)
        {
            // オーガナイザー・エントラントの両方でページに表示される報酬のみに絞り込み．
            var currentDropItemMasters = enemyGroupVO
                .currentDropItemMasters
                .Where(a => a.drop_type == (isOrganizer ? (int)DropItem.DropType.OWNER : (int)DropItem.DropType.MEMBER)
                            || a.drop_type == (int)DropItem.DropType.COMPLETE
                            || a.drop_type == (int)DropItem.DropType.SPECIALNOW)
                .OrderByDescending(a => a.drop_type == (int)DropItem.DropType.COMPLETE)
                .ThenByDescending(a => a.drop_type == (int)DropItem.DropType.SPECIALNOW)
                .Distinct().ToList();

            DropItemIcon moneyDropItemIcon = null;
            
            // The money icon is created before any drop icon, so it starts first in the content,
            // and the loop below moves it later.
            if (enemyGroupVO.money != 0)
            {
                // Takes the first item master of kind MONEY for the icon and for its detail
                // dialog.
                var itemMaster = MasterVO.Instance.item_masters.Find(a => a.kind == (int)ItemMasterVO.ITEM_KIND.MONEY);
                moneyDropItemIcon = Instantiate(_dropItemIconPrefab).GetComponent<DropItemIcon>();
                moneyDropItemIcon.transform.SetParent(isOrganizer ? _organizerDropItemListScrollRect.content : _entrantDropItemListScrollRect.content, false);
                moneyDropItemIcon.GetRectTransform().anchoredPosition = Vector2.zero;
                // 1000 is the drop rate, shown as certain; the quantity 1 shows no count, so the
                // amount of enemyGroupVO.money is not shown.
                moneyDropItemIcon.Initialize(itemMaster.code, 1, 1000, DROP_ITEM_ICON_SIZE, false);
                moneyDropItemIcon.gameObject.AddComponent<MyButton>().onClick.AddListener(delegate
                {
                    SoundManager.Instance.PlaySharedSE(Jalriren.Sound.SharedSEContainer.KIND.DECIDE);
                    DialogManager.OpenItemDetailDialog(itemMaster.code);
                });
            }

            // Records the icons already made. An entry with the same drop ratio, item code and
            // drop type as one already shown is skipped, even if Distinct kept it as a separate
            // object.
            List<DropItem> overlapedDropItemList = new List<DropItem>();
            foreach (var dropItem in currentDropItemMasters)
            {
                if (overlapedDropItemList.Find(a => a.drop_ratio == dropItem.drop_ratio && a.item_code == dropItem.item_code && a.drop_type == dropItem.drop_type) != null) continue;

                var dropItemIcon = Instantiate(_dropItemIconPrefab).GetComponent<DropItemIcon>();
                dropItemIcon.transform.SetParent(isOrganizer ? _organizerDropItemListScrollRect.content : _entrantDropItemListScrollRect.content, false);
                dropItemIcon.GetRectTransform().anchoredPosition = Vector2.zero;
                dropItemIcon.Initialize(dropItem, false, DROP_ITEM_ICON_SIZE);
                dropItemIcon.gameObject.AddComponent<MyButton>().onClick.AddListener(delegate
                {
                    SoundManager.Instance.PlaySharedSE(Jalriren.Sound.SharedSEContainer.KIND.DECIDE);
                    DialogManager.OpenItemDetailDialog(dropItem.item_code);
                });

                overlapedDropItemList.Add(dropItem);

                //GOLDドロップは討伐報酬の後に
                if (moneyDropItemIcon != null)
                {
                    // Each COMPLETE or SPECIALNOW icon pushes the money icon to the end. Because
                    // those drops are sorted first, money lands right after them and later drops
                    // append behind it. For example, COMPLETE A, SPECIALNOW B and OWNER C give A,
                    // B, money, C.
                    if (dropItem.drop_type == (int)DropItem.DropType.COMPLETE ||
                        dropItem.drop_type == (int)DropItem.DropType.SPECIALNOW) { 
                        moneyDropItemIcon.transform.SetAsLastSibling();
                    }
                }
            }

            // The "no drops" text appears only when the filtered list is empty and money is 0. The
            // filtered count is used here, not the count of icons made after skipping duplicates.
            if (isOrganizer)
            {
                //ドロップが0件のときは「ドロップなし」の表記を追加
                _organizerNonDropTextGO.SetActive(currentDropItemMasters.Count == 0 && enemyGroupVO.money == 0 );
            }
            else
            {
                _entrantNonDropTextGO.SetActive(currentDropItemMasters.Count == 0 && enemyGroupVO.money == 0);
            }
        }

        public void OnClickTipsButton()
        {
            var dialog = Instantiate(_tipsDialogPrefab).GetComponent<TipsDialog>();
            dialog.Initialize(_raidMasterVO.description);
            DialogManager.Open(dialog);
        }

        public void OnClickRankingButton()
        {
            ShortMessage.Show("未実装");
        }

        /// <summary>
        /// The dialog receives OpenPartyEditForRecruit as its confirm callback, which gets the
        /// secret-word and clan-only choices the player makes.
        /// </summary>
        public void OnClickRecruitButton()
        {
            var dialog = Instantiate(_raidTicketDialog).GetComponent<RaidTicketDialog>();
            dialog.Initialize(_raidMasterVO, null, OpenPartyEditForRecruit);
            DialogManager.Open(dialog);
        }

        void OpenPartyEditForRecruit(bool useSecretKey, bool clanOnly)
        {
            var screen = Instantiate(_partyEditScreenPrefab).GetComponent<PartyEditScreen>();
            // The confirm callback receives the chosen unit ids and support unit ids. It forwards
            // them to GoExpeditionAction together with the two choices from the ticket dialog,
            // which the lambda captures.
            screen.Initialize(_questMasterVO.code, -1, 1,
                              (unitIds, supportUnitIds) => GoExpeditionAction(_questMasterVO.code, unitIds, supportUnitIds, useSecretKey, clanOnly));
            screen.DisplayCommentButton();
            ScreenManager.Open(screen, false, true, true);
        }

        /// <summary>
        /// Joining skips the party screen and opens the matching list for this quest through the
        /// global menu.
        /// </summary>
        public void OnClickJoinButton()
        {
            SceneLoader.Instance.globalMenu.OpenRaidMatchingListScreen(_questMasterVO.code);
        }

        public void OnClickDisableBattleButton()
        {
            // Reads the required item's name from ItemMasterDic, the same entry whose held count
            // decides the recruit button.
            var itemName = MasterVO.Instance.ItemMasterDic[_raidMasterVO.required_item_code].name;
            ShortMessage.Show(itemName + "が足りません");
        }

        /// <summary>
        /// Sends the saved secret key only when a secret word was chosen and the player's clan code
        /// only when the room is clan-only; otherwise both are null. The saved comment text is
        /// always sent. On success ScreenManager.Return is called before the lobby screen for the
        /// same quest is opened.
        /// </summary>
        void GoExpeditionAction(string questCode, List<int> unitIds, List<int> supportUnitIds, bool useSecretWord, bool clanOnly)
        {
            App.proxy.matchingProxy.Create(
                questCode, unitIds, supportUnitIds,
                useSecretWord ? SavableSingleton<SecretRoomKey>.Instance.secretKey : null,
                SavableSingleton<RaidCommentText>.Instance.commentText,
                clanOnly ? App.core.playerVO.clan_code : null,
                matchingVO =>
                {
                    ScreenManager.Return();
                    var screen = Instantiate(_raidLobbyScreenPrefab).GetComponent<RaidLobbyScreen>();
                    screen.Initialize(questCode);
                    ScreenManager.Open(screen, false, true, true);
                });
        }

        public void OnClickRaidEnemy()
        {
            var dialog = Instantiate(DialogManager.enemyInfoDialogPrefab).GetComponent<EnemyInfoDialog>();
            dialog.Initialize(_raidMasterVO.enemyUnitMaster);
            DialogManager.Open(dialog);
        }

        /// <summary>
        /// Runs the base cleanup first, then cancels a chip load still in flight so its callback
        /// cannot create a chip afterwards.
        /// </summary>
        protected override void Dispose()
        {
            base.Dispose();

            if (_loadChipSubscription != null)
            {
                _loadChipSubscription.Dispose();
                _loadChipSubscription = null;
            }
        }
    }
}
