/*
 * Runs the Valentine event scene. The static Load fetches the player's votes for a vote code,
 * loads the scene and passes the results to Init. On entering, OnBeforeEnter builds one list row
 * per character that has Valentine voice lines and fills each row from that character's vote.
 * SetRewardInfo then draws the shared gift count, the gauge toward the next reward tier, and
 * either that tier's reward icon or a claimable treasure. Tapping a row hides the entrance and
 * hands control to the TrystModule, which receives the same vote list that these rows are later
 * rebuilt from.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using UniLinq;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.Util;
using Jalriren.Core.AssetBundle;
using Scenes.Event;
using Scenes.Shared;
using Scenes.Shared.Icon;

namespace Jalriren.SceneController
{
    public class ValentineSceneController : SceneControllerBase
    {
        [SerializeField] GameObject _entranceGO;
        [SerializeField] Scenes.Event.ValentineUnitScrollView _unitScrollView;

        [SerializeField] TrystModule _tryst;

        [SerializeField] ImageNum _chocoNum;
        [SerializeField] Image _rewardGauge;
        [SerializeField] Text _nextPt;
        [SerializeField] Transform _itemIconParent;

        [SerializeField] GameObject _treasureGO;
        [SerializeField] GameObject _rewardDialogPrefab;

        string _voteMasterCode;
        int _lastReceivedAmount;
        List<VoteVO> _voteVOs;

        public override string sceneName { get { return "Valentine"; } }
        /// <summary>
        /// Re-enters the scene using the first vote master that reports itself available. If there
        /// is none, it shows an out-of-period notice and loads nothing.
        /// </summary>
        public override Action returnThisScene
        {
            get
            {
                return () =>
                {
                    var voteMaster = MasterVO.Instance.vote_masters
                    .FirstOrDefault(a => a.IsAvailable());

                    if (voteMaster != null)
                    {
                        Load(voteMaster.code);
                    }
                    else
                    {
                        var dialog = ConfirmDialog.Build("確認", "現在イベント期間外です。");
                        DialogManager.Open(dialog, true, false);
                    }
                };
            }
        }

        public override bool ableToReturnButton { get { return true; } }
        public override string headerTitle { get { return "バレンタイン"; } }
        public override string headerSubTitle { get { return "Valentine"; } }

        protected override void Awake()
        {
            base.Awake();

            // Rebuilds the rows and the reward panel each time the scene is entered.
            this.onBeforeEnter += OnBeforeEnter;
        }

        /// <summary>
        /// The scene is loaded only after the vote proxy returns. The load callback then passes the
        /// votes to Init. The `as` cast yields null if the loaded controller is some other type,
        /// and the Init call would then throw.
        /// </summary>
        public static void Load(string voteCode)
        {
            App.proxy.voteProxy.Load(voteCode, (votes, lastReceivedAmount) => {
                SceneLoader.Instance.LoadSceneAsync("Valentine", (c) => {
                    (c as ValentineSceneController).Init(voteCode, votes, lastReceivedAmount);
                });
            });
        }

        /// <summary>
        /// Keeps the list reference itself rather than a copy. TrystModule adds and edits entries
        /// in this same list, so its changes appear when OnBeforeEnter rebuilds the rows.
        /// </summary>
        public void Init(string voteMasterCode, List<VoteVO> voteVOs , int lastReceivedAmount)
        {
            this._voteMasterCode = voteMasterCode;
            this._voteVOs = voteVOs;
            this._lastReceivedAmount = lastReceivedAmount;
        }

        void OnBeforeEnter()
        {
            var now = App.Now;

            // A character can have several Valentine voice lines, one per kind_value, so the kind
            // codes are de-duplicated on the next line.
            List<VoiceMasterVO> storyVoiceMasters = MasterVO.Instance.voice_masters.FindAll(a => a.kind == (int)VoiceMasterVO.KIND_ENUM.VALENTINE);

            // バレンタインキャラ
            var valentineKinds = storyVoiceMasters.Select(a => a.kind_code).Distinct().ToList();

            // Before a fixed cutoff time, only codes found in the unit master are kept; after it,
            // only codes found in the NPC master. A code that is in neither master is dropped in
            // both cases.
            if (now <= DateTime.Parse("2019/02/14 15:00:00"))
                valentineKinds = valentineKinds.FindAll(a => MasterVO.Instance.UnitMasterDic.ContainsKey(a));
            else
                valentineKinds = valentineKinds.FindAll(a => MasterVO.Instance.NpcMasterDic.ContainsKey(a));

            var dataList = new List<ValentineUnitListItemData>();

            foreach (var code in valentineKinds)
            {
                var data = new ValentineUnitListItemData();
                data.kindCode = code;

                // _voteVOs may be null. In that case every row starts at zero.
                var voteVO = _voteVOs != null ? _voteVOs.FirstOrDefault(a => a.kind_code == code) : null;

                if (voteVO != null)
                {
                    data.amount = voteVO.amount;
                    // Rank counts the whole tens already claimed. For example, with
                    // last_received_amount 27 and amount 31, rank is 2 and 31/10 = 3 > 2 makes the
                    // row claimable; with amount 29, 2 > 2 is false. Rows without a vote keep
                    // ableToReceive false.
                    data.rank = voteVO.last_received_amount / 10;
                    data.ableToReceive = voteVO.amount / 10 > voteVO.last_received_amount / 10;
                }
                else
                {
                    data.amount = 0;
                    data.rank = 0;
                }

                data.onClick = OnClickUnitListItem;
                dataList.Add(data);
            }

            _unitScrollView.Init(dataList);

            SetRewardInfo();
        }

        void SetRewardInfo()
        {
            // Both dictionary lookups throw if Init has not set a known vote code.
            var voteMaster = MasterVO.Instance.VoteMasterDic[_voteMasterCode];
            var giftMaster = MasterVO.Instance.ItemMasterDic[voteMaster.gift_item_code];

            _chocoNum.CreateNum(giftMaster.have_num, ImageNum.ALIGNMENT.RIGHT);

            var nextReward = VoteRewardMasterVO.GetNextVoteRewardMaster(_voteMasterCode, _lastReceivedAmount);

            if (nextReward != null)
            {
                _nextPt.text = "Next: " + nextReward.total_point;
                // The gauge measures progress from the last claimed total to the next tier's
                // total. For example, with last 100, next 200 and have_num 150:
                // (150-100)/(200-100) = 0.5.
                _rewardGauge.fillAmount = ((float)(giftMaster.have_num - _lastReceivedAmount) / (float)(nextReward.total_point - _lastReceivedAmount));

                // Below the tier's total, the panel shows the tier's first reward item, so the
                // tier must list at least one item. Once the total is reached, the icon is cleared
                // and the treasure is shown instead; OnClickTreasureItemIcon claims it.
                if (giftMaster.have_num < nextReward.total_point)
                {
                    _itemIconParent.DestroyAllChild();
                    var icon = GameObject.Instantiate(App.prefabs.itemIcon, _itemIconParent).GetComponent<ItemIcon>();
                    icon.Initialize(nextReward.voteRewardItemMasterVOs[0].item_code, 87, nextReward.voteRewardItemMasterVOs[0].amount, false, false);
                    icon.SetNumTextScale(1.25f);
                    _treasureGO.SetActive(false);
                }
                else
                {
                    _itemIconParent.DestroyAllChild();
                    _treasureGO.SetActive(true);
                }
            }
            else
            {
                // No further tier exists, so the gauge is shown full and there is neither an icon
                // nor a treasure.
                _nextPt.text = "Next: --";
                _itemIconParent.DestroyAllChild();
                _rewardGauge.fillAmount = 1.0f;

                _treasureGO.SetActive(false);
            }
        }

        public void OnClickRewardItemIcon()
        {
            var rewardDialog = GameObject.Instantiate(_rewardDialogPrefab).GetComponent<VoteRewardDialog>();
            rewardDialog.Initialize(_voteMasterCode, _lastReceivedAmount);
            DialogManager.Open(rewardDialog, true, false);
        }

        public void OnClickTreasureItemIcon()
        {
            // Looks up the same next tier that SetRewardInfo displayed, keyed by the current
            // _lastReceivedAmount.
            var rewardMaster = VoteRewardMasterVO.GetNextVoteRewardMaster(_voteMasterCode, _lastReceivedAmount);

            App.proxy.voteProxy.ReceiveRewards(rewardMaster, (rewardItemVOs) => {
                // Reward entries that do not convert to an item are dropped from the dialog.
                var itemVOs = rewardItemVOs.Select(a => a.GetItemVO()).Where(a => a != null).ToList();

                var dialog = GetItemDialog.Build(itemVOs , "報酬として以下のアイテムを受け取りました");

                // Moving _lastReceivedAmount to the claimed tier's total before SetRewardInfo runs
                // shifts the gauge and icon on to the following tier.
                _lastReceivedAmount = rewardMaster.total_point;

                DialogManager.Open(dialog, true, false);

                SetRewardInfo();
            });
        }

        public void OnClickUnitListItem(ValentineUnitListItemData data)
        {
            _entranceGO.SetActive(false);

            // The row's amount and rank become the tryst's starting count and claimed rank.
            _tryst.Show(MasterVO.Instance.VoteMasterDic[_voteMasterCode], _voteVOs, data.kindCode, data.amount, data.rank);

            SceneLoader.Instance.globalMenu.SetTitleText("逢瀬", "Tryst");
            SceneLoader.Instance.globalMenu.SetOnClickReturnButton(() =>
            {
                // Return taps are ignored until the tryst's current animation has played through.
                // When a tap is accepted, the title and entrance are restored and OnBeforeEnter
                // rebuilds the rows with counts edited during the tryst. Null is then passed to
                // the loader's return-button action.
                if (_tryst.ableToReturn)
                {
                    SceneLoader.Instance.globalMenu.SetTitleText(headerTitle, headerSubTitle);

                    _entranceGO.SetActive(true);

                    _tryst.Hide();
                    OnBeforeEnter();
                    SceneLoader.Instance.SetOnClickReturnButtonAction(null);
                }
            });
        }

        public void OnClickNotificationButton()
        {
            // Marks the information as seen before opening the information page under the server
            // host.
            SavableSingleton<LoginID>.Instance.TouchLastSeenInformationAt();
            App.webView.Show(ServerConfig.Instance.siteHost + "/informations", "お知らせ");
        }
    }
}

namespace Scenes.Event
{
    /// <summary>
    /// One row of the character list. onClick is always set to OnClickUnitListItem.
    /// </summary>
    public class ValentineUnitListItemData
    {
        public string kindCode;
        public int amount;
        public int rank;
        public bool ableToReceive;

        public Action<ValentineUnitListItemData> onClick;
    }
}
