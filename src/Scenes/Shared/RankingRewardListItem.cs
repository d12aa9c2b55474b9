/*
 * Builds one reward tier row: the rank-range text, a trophy and background chosen by the row's
 * position, and a horizontal strip of reward items sized from their text. When the strip is wider
 * than its container, a second copy of the rewards is built and Update scrolls both copies left as
 * a ticker, moving whichever copy passes the base position to sit behind the other. Initialize
 * must run first, since it sets the base position and activates the second copy that Update
 * checks.
 */
namespace Scenes.Shared
{
    using System.Collections.Generic;
    using Jalriren.Core;
    using Jalriren.VO;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// ランキング報酬一覧
    /// </summary>
    public class RankingRewardListItem : MonoBehaviour
    {
        /// <summary>
        /// トロフィーグループ
        /// </summary>
        [SerializeField] private GameObject _trophyGroupGO;

        /// <summary>
        /// レンジテキスト
        /// </summary>
        [SerializeField] private Text _rankRange;

        /// <summary>
        /// レイアウト
        /// </summary>
        [SerializeField] private LayoutElement _layoutElement;

        /// <summary>
        /// レンジ背景色
        /// </summary>
        [SerializeField] private Image _rangeBg;

        /// <summary>
        /// 背景色
        /// </summary>
        [SerializeField] private Image _bg;

        /// <summary>
        /// 報酬の親オブジェクト
        /// </summary>
        [SerializeField] private Transform _rewardList;

        /// <summary>
        /// 報酬アイテムのプレハブ
        /// </summary>
        [SerializeField] private GameObject _rewardListItemGO;

        /// <summary>
        /// ゴールドの背景
        /// </summary>
        [SerializeField] private Sprite _bgGold;

        /// <summary>
        /// シルバーの背景
        /// </summary>
        [SerializeField] private Sprite _bgSilver;

        /// <summary>
        /// ブロンズの背景
        /// </summary>
        [SerializeField] private Sprite _bgBronze;

        /// <summary>
        /// 通常の背景
        /// </summary>
        [SerializeField] private Sprite _bgNormal;

        /// <summary>
        /// 流れるスピード
        /// </summary>
        [SerializeField] private float _scrollSpeed;

        /// <summary>
        /// ２つめ報酬
        /// </summary>
        [SerializeField] private RectTransform _secondRewardRect;

        /// <summary>
        /// 基本位置
        /// </summary>
        private Vector2 _basePosition = Vector2.zero;

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="masterVO"></param>
        /// <param name="index"></param>
        public void Initialize(RankingRewardMasterVO masterVO, int index)
        {
            this._rankRange.text = masterVO.rank_renge;
            this.SetRank(index);
            if (this.SetRewardList(masterVO.items, this._rewardList))
            {
                this._secondRewardRect.gameObject.SetActive(true);
                var rect = this._rewardList.GetRectTransform();
                // The base position is the first strip's starting x minus its width, the point
                // where it has fully scrolled past; for example x 0 and width 500 give -500.
                this._basePosition = new Vector2(rect.anchoredPosition.x - rect.sizeDelta.x, rect.anchoredPosition.y);
                SetRewardList(masterVO.items, this._secondRewardRect.transform);
                // The second copy goes after the first with a 100 unit gap: 0 + 500 + 100 puts it
                // at 600 in the example above.
                SetPosition(this._secondRewardRect, rect.anchoredPosition.x);
            }
        }

        private void SetRank(int index)
        {
            Sprite bg;
            // The index is the row's position in the list: 0, 1 and 2 pick the gold, silver and
            // bronze trophies and backgrounds, and any other index gets the normal background with
            // no trophy switched on.
            switch (index)
            {
                case 0:
                    this._trophyGroupGO.FindDeep("Gold", true).SetActive(true);
                    bg = this._bgGold; this._bg.sprite = bg; this._rangeBg.sprite = bg;
                    break;
                case 1:
                    this._trophyGroupGO.FindDeep("Silver", true).SetActive(true);
                    bg = this._bgSilver; this._bg.sprite = bg; this._rangeBg.sprite = bg;
                    break;
                case 2:
                    this._trophyGroupGO.FindDeep("Bronze", true).SetActive(true);
                    bg = this._bgBronze; this._bg.sprite = bg; this._rangeBg.sprite = bg;
                    break;
                default:
                    bg = this._bgNormal; this._bg.sprite = bg; this._rangeBg.sprite = bg;
                    break;
            }
        }

        private bool SetRewardList(List<RankingRewardItemMasterVO> itemVOs, Transform parentList)
        {
            // The 10 is a fixed starting width added before any item widths.
            var totalWidth = 10f;
            for (int i = 0; i < itemVOs.Count; i++)
            {
                // Items whose code is missing from the item master are skipped and add no width.
                if (!MasterVO.Instance.ItemMasterDic.ContainsKey(itemVOs[i].item_code)) continue;

                // 報酬の情報を取得
                var itemVO = MasterVO.Instance.ItemMasterDic[itemVOs[i].item_code];
                var gac = Instantiate(this._rewardListItemGO, parentList, false);
                gac.SetActive(true);

                // 報酬数を設定
                if (i + 1 >= itemVOs.Count)
                    gac.FindDeep("Amount", true).GetComponent<Text>().text = itemVOs[i].amount + "個";
                else
                    gac.FindDeep("Amount", true).GetComponent<Text>().text = itemVOs[i].amount + "個、";

                // Each item's width is its amount text's preferred width plus the icon width, so
                // the trailing separator given to every entry but the last counts toward it.
                var width = gac.FindDeep("Amount", true).GetComponent<Text>().preferredWidth + gac.FindDeep("ItemIcon", true).GetComponent<RectTransform>().sizeDelta.x;
                // The running total becomes the parent's width and is then compared with the width
                // of the first strip's parent, so the result refers to the first strip even while
                // the second copy is being built.
                totalWidth += width;
                gac.GetComponent<RectTransform>().sizeDelta = new Vector2(width, gac.GetComponent<RectTransform>().sizeDelta.y);
            }
            // 親オブジェクトのサイズをセット
            parentList.GetComponent<RectTransform>().sizeDelta = new Vector2(totalWidth, this.GetComponent<RectTransform>().sizeDelta.y);
            // 一つめ横幅 > 一要素の横幅
            return totalWidth > this._rewardList.parent.GetRectTransform().sizeDelta.x;
        }

        private void Update()
        {
            // Runs only while the second copy is active, that is, after Initialize found the
            // rewards wider than their container.
            if (this._secondRewardRect.gameObject.activeSelf)
            {
                var rect = this._rewardList.GetComponent<RectTransform>();
                // Both strips move left by scrollSpeed times deltaTime, so the speed is in units
                // per second whatever the frame rate.
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x - (this._scrollSpeed * Time.deltaTime), rect.anchoredPosition.y);
                this._secondRewardRect.anchoredPosition = new Vector2(this._secondRewardRect.anchoredPosition.x - (this._scrollSpeed * Time.deltaTime), this._secondRewardRect.anchoredPosition.y);
                // At most one strip is moved per frame: once a strip passes the base position it
                // is placed behind the other, which keeps the ticker continuous.
                if (rect.anchoredPosition.x < this._basePosition.x)
                {
                    this.SetPosition(rect, this._secondRewardRect.anchoredPosition.x);
                }
                else if (this._secondRewardRect.anchoredPosition.x < this._basePosition.x)
                {
                    this.SetPosition(this._secondRewardRect, rect.anchoredPosition.x);
                }
            }
        }

        private void SetPosition(RectTransform rectTransform, float resetPos)
        {
            // The target is the other strip's x plus this strip's width plus a 100 unit gap; both
            // copies are built from the same items, so their widths match.
            var pos = resetPos + rectTransform.sizeDelta.x + 100;
            var vector = new Vector2(pos, this._basePosition.y);
            rectTransform.anchoredPosition = vector;
        }
    }


}
