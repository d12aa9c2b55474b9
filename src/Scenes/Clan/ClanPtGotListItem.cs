/*
 * One row of the earned-achievement list. It shows the achievement's title, an icon chosen by the
 * achievement master's kind, and one reward icon per distinct item code, with the amounts summed.
 * The row's position follows the state delegate in its data. UpdateContent places the row either
 * at rest or parked off to the left. While the row is parked, Update polls the delegate every
 * frame. On GO it slides the row in with a sound; on NONE it snaps the row into place.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.Icon;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Clan
{
    /// <summary>
    /// [2] クランポイント獲得:獲得アイテムリストアイテム
    /// </summary>
    public class ClanPtGotListItem : TableViewCell<ClanPtGotListItemData>
    {
        //--------------------------------------------------
        // インスペクタ参照
        //--------------------------------------------------
        [SerializeField] GameObject _mainGO;               // 移動範囲
        [SerializeField] EnemyIcon _enemyIcon;             // 敵アイコン
        [SerializeField] SkillIconCreator _skillIcon;      // スキルアイコン
        [SerializeField] GameObject _lbIconGO;             // 限界突破イメージ
        [SerializeField] Text _titleText;                  // タイトル
        [SerializeField] Transform _itemIconParent;        // アイテムアイコン
        [SerializeField] GameObject _itemIconPrefab;       // アイテムアイコンのプレハブ
        [SerializeField] SEData _listInSE;                 // リスト流れるSE

        //--------------------------------------------------
        // フィールド
        //--------------------------------------------------
        public const float LIST_ITEM_MOVE_SEC = 0.1f;
        /// <summary>
        /// Slide-in tween; destroyed when the cell is reused for new data.
        /// </summary>
        GoTween _goTween;

        ClanPtGotListItemData _data;

        /// <summary>
        /// True while the row is parked off-screen and Update must keep polling the state.
        /// </summary>
        bool _standBy;

        //--------------------------------------------------
        // メソッド（static）
        //--------------------------------------------------
        public static float SpeedScaleFor(int index)
        {
            // Ignores the index and returns 1.
            return 1f;
        }


        //--------------------------------------------------
        // フレームワークメソッド
        //--------------------------------------------------
        /// <summary>
        /// コンテンツ更新
        /// </summary>
        public override void UpdateContent(ClanPtGotListItemData data)
        {
            // Kept so Update can poll its checkState delegate.
            _data = data;

            // A reused cell may still be mid-slide for its previous row, so the old tween is
            // destroyed before repositioning.
            DestroyTween();

            // The initial placement follows the current state, so rows scrolled into view after
            // they have entered, or after a skip, appear already in place.
            SetPos(data.checkState());

            // 1:アイコン
            {
                var achieve = data.clanAchievement.achievement;
                var achieveMaster = achieve.master;

                _titleText.text = achieveMaster.name;

                // All three icons are hidden first because cells are reused; a kind other than 60
                // to 63 shows none of them.
                _enemyIcon.gameObject.SetActive(false);
                _skillIcon.gameObject.SetActive(false);
                _lbIconGO.SetActive(false);

                if (achieveMaster.kind == 61 || achieveMaster.kind == 63)
                {
                    _enemyIcon.gameObject.SetActive(true);
                    // For kinds 61 and 63, kind_code is used as the enemy dictionary key directly;
                    // a missing key throws.
                    _enemyIcon.Set(MasterVO.Instance.EnemyUnitMasterDic[achieveMaster.kind_code], 1);
                }
                else if (achieveMaster.kind == 62)
                {
                    _skillIcon.gameObject.SetActive(true);
                    // For kind 62, kind_code is parsed to an int to look up the ability.
                    _skillIcon.SetBy(MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(achieveMaster.kind_code)]);
                }
                else if (achieveMaster.kind == 60)
                {
                    _lbIconGO.SetActive(true);
                }
            }

            // 2-1:報酬アイテムアイコン
            _itemIconParent.DestroyAllChild(string.Empty);

            // Sums amounts per item code. Example: two entries for code A with 5 and 3 give one
            // icon for A showing 8.
            Dictionary<string, int> rewardItems = new Dictionary<string, int>();
            // The entries are sorted by item master kind before grouping, so the codes are added
            // to the dictionary kind by kind.
            var rewardItemList = data.clanAchievement.reward_items.OrderBy(a => a.item.master.kind).ToList();

            foreach (RewardItemVO payment in rewardItemList)
            {
                if (rewardItems.ContainsKey(payment.item_code))
                {
                    rewardItems[payment.item_code] = rewardItems[payment.item_code] + payment.num;
                }
                else
                {
                    rewardItems.Add(payment.item_code, payment.num);
                }
            }

            foreach (var rewardItem in rewardItems)
            {
                // New icons are instantiated on every update; the previous ones were destroyed
                // above.
                ClanPtGotRewardIcon icon = Instantiate(_itemIconPrefab).GetComponent<ClanPtGotRewardIcon>();
                icon.Initialize(rewardItem.Key, rewardItem.Value);
                // worldPositionStays is false, so the icon keeps the prefab's local layout under
                // its new parent.
                icon.transform.SetParent(_itemIconParent, false);
            }
        }

        /// <summary>
        /// NONE and GO put the row at rest. STANDBY parks it two widths to the left, so a 700-wide
        /// row sits at x = -1400.
        /// </summary>
        void SetPos(int state)
        {
            switch (state)
            {
                case (int)ClanPtGotList.STATE.NONE:
                case (int)ClanPtGotList.STATE.GO:
                    _mainGO.GetRectTransform().anchoredPosition = Vector2.zero;
                    _standBy = false;
                    break;
                case (int)ClanPtGotList.STATE.STANDBY:
                    _mainGO.GetRectTransform().anchoredPosition = new Vector2(_mainGO.GetRectTransform().sizeDelta.x * -2, 0f);
                    _standBy = true;
                    break;
            }


        }

        /// <summary>
        /// Runs every frame but does work only while the row is parked.
        /// </summary>
        void Update()
        {
            if (_standBy)
            {
                var state = _data.checkState();
                switch (state)
                {
                    case (int)ClanPtGotList.STATE.NONE:
                        _mainGO.GetRectTransform().anchoredPosition = Vector2.zero;
                        _standBy = false;
                        break;
                    case (int)ClanPtGotList.STATE.STANDBY:
                        break;
                    case (int)ClanPtGotList.STATE.GO:
                        // The sound plays once per row, because _standBy is cleared in this same
                        // branch.
                        SoundManager.Instance.PlaySE(_listInSE);

                        // Re-parks the row so the slide always starts from the off-screen
                        // position.
                        _mainGO.GetRectTransform().anchoredPosition = new Vector2(_mainGO.GetRectTransform().sizeDelta.x * -2, 0f);
                        {
                            float anchoredPositionX = 0f;
                            Vector2 dstPos = new Vector2(anchoredPositionX, 0f);
                            float sec = LIST_ITEM_MOVE_SEC;
                            // Slides back to x = 0 over 0.1 s with an exponential ease-out.
                            _goTween = _mainGO.GetRectTransform().anchoredPositionTo(sec, dstPos, GoEaseType.ExpoOut);
                            _goTween.play();

                            _standBy = false;
                        }
                        break;
                }
            }
        }

        void DestroyTween()
        {
            if (_goTween != null) _goTween.destroy();
        }
    }
}
