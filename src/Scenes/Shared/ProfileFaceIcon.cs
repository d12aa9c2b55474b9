/*
 * Renders a player's profile badge: the face icon, a title frame loaded asynchronously from an
 * asset bundle, and optionally a rank number with an experience gauge. Both Initialize overloads
 * turn the title code into an image path through the title master table, then pass the icon path,
 * frame path and rank data to the shared loading and rank methods. A PlayerVO source gets a live
 * subscription that redraws the rank when its rank_exp changes, while other sources draw the rank
 * once. The pending frame load and the rank subscription are each kept in one field, disposed
 * before being replaced and again on destroy.
 */
namespace Scenes.Shared
{
    using System;
    using Jalriren.Core;
    using Jalriren.VO;
    using Scenes.Shared.Icon;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using VO = Jalriren.VO;

    /// <summary>
    /// プレイヤーの顔アイコン
    /// </summary>
    public class ProfileFaceIcon : MonoBehaviour
    {
        /// <summary>
        /// 顔
        /// </summary>
        [SerializeField] private SimpleUnitIcon _unitIcon;

        /// <summary>
        /// フレームが空の時に表示するオブジェクト
        /// </summary>
        [SerializeField] private GameObject _emptyFrame;

        /// <summary>
        /// フレーム
        /// </summary>
        [SerializeField] private RawImage _frameImage;

        /// <summary>
        /// プレイヤーランク Option
        /// </summary>
        [Header("Option")]
        [SerializeField] private ImageNum _playerRank;

        /// <summary>
        /// ランクに対する経験値ゲージ Option
        /// </summary>
        [Header("Option")]
        [SerializeField] private Image _rankExpImage;

        private IDisposable _loaderSubscription;

        /// <summary>
        /// Disposing both handles here stops a late frame load or rank change from writing to
        /// components that are being destroyed.
        /// </summary>
        private void OnDestroy()
        {
            this.CancelLoading();
            this.UnsubscribeRank();
        }

        /// <summary>
        /// プレイヤーの顔アイコンの生成
        /// </summary>
        /// <param name="playerVOBase"></param>
        /// <param name="showRank"></param>
        public void Initialize(PlayerVOBase playerVOBase, bool showRank)
        {
            // An empty or unknown title code leaves the path empty, which LoadAndSetFrame treats
            // as no frame and so keeps the empty placeholder shown.
            var titlePath = string.Empty;

            if (!string.IsNullOrEmpty(playerVOBase.title_code) && MasterVO.Instance.TitleMasterDic.ContainsKey(playerVOBase.title_code))
            {
                titlePath = MasterVO.Instance.TitleMasterDic[playerVOBase.title_code].imagePath;
            }

            this.LoadAndSetFaceIcon(playerVOBase.favorite_icon_path);
            this.LoadAndSetFrame(titlePath);
            // The old subscription is dropped before rebinding so a reused icon stops following
            // the previously shown player.
            this.UnsubscribeRank();

            // Only a PlayerVO gets a live rank subscription; any other PlayerVOBase shows its
            // static rank with exp -1, which keeps the rank number but hides the gauge.
            if (playerVOBase as PlayerVO != null)
                this.SubscribeRankFor(playerVOBase as PlayerVO, showRank);
            else if (showRank)
                this.UpdateRank(playerVOBase.rank, -1);
            else
                this.UpdateRank();
        }

        /// <summary>
        /// ランキングの顔アイコンの生成
        /// </summary>
        /// <param name="rankingVO"></param>
        /// <param name="showRank"></param>
        public void Initialize(RankingVO rankingVO, bool showRank)
        {
            var titlePath = string.Empty;

            if (!string.IsNullOrEmpty(rankingVO.ranker_title_code) && MasterVO.Instance.TitleMasterDic.ContainsKey(rankingVO.ranker_title_code))
            {
                titlePath = MasterVO.Instance.TitleMasterDic[rankingVO.ranker_title_code].imagePath;
            }

            this.LoadAndSetFaceIcon(rankingVO.ranker_icon_path);
            this.LoadAndSetFrame(titlePath);
            this.UnsubscribeRank();

            if (showRank)
                this.UpdateRank(rankingVO.ranker_rank, -1);
            else
                this.UpdateRank();
        }

        public void LoadAndSetFrame(string framePath)
        {
            // Cancelling first leaves only the latest request's callback able to assign the
            // texture; the placeholder stays visible and the frame image hidden until that asset
            // arrives.
            this.CancelLoading();
            if (_emptyFrame != null)
                _emptyFrame.SetActive(true);
            _frameImage.enabled = false;

            if (!string.IsNullOrEmpty(framePath))
                this._loaderSubscription = SceneLoader.Instance.LoadAssetBundleAsync(framePath, (UnityEngine.Object asset) => {
                    // The callback releases its own subscription so the field no longer points at
                    // a finished load.
                    this.CancelLoading();
                    if (_emptyFrame != null)
                        _emptyFrame.SetActive(false);
                    _frameImage.texture = (Texture2D) asset;
                    _frameImage.enabled = true;
                });
        }

        public void LoadAndSetFaceIcon(string iconPath)
        {
            _unitIcon.SetByPath(iconPath);
        }

        private void CancelLoading()
        {
            if (this._loaderSubscription != null)
            {
                this._loaderSubscription.Dispose();
                this._loaderSubscription = null;
            }
        }

        /// <summary>
        /// -1 is the hide value: the rank number needs a rank, the gauge needs both rank and exp,
        /// and each group is toggled through its parent object so its background hides with it.
        /// </summary>
        public void UpdateRank(int rank = -1, int exp = -1)
        {
            if (_playerRank != null && rank != -1)
            {
                _playerRank.CreateNum(rank, ImageNum.ALIGNMENT.CENTER);
                _playerRank.transform.parent.gameObject.SetActive(true);
            }
            else if (_playerRank != null)
                _playerRank.transform.parent.gameObject.SetActive(false);

            if (_rankExpImage != null && rank != -1 && exp != -1)
            {
                var nextRankExp = PlayerRankMasterVO.NextRankExp(rank);

                // A zero next-rank requirement gives an empty gauge instead of dividing by zero;
                // for example exp 150 with 600 needed for the next rank fills 0.25.
                _rankExpImage.fillAmount = (nextRankExp == 0) ? 0 : 1f * exp / (float)(nextRankExp);
                _rankExpImage.transform.parent.gameObject.SetActive(true);
            }
            else if (_rankExpImage != null)
                _rankExpImage.transform.parent.gameObject.SetActive(false);
        }

        private void SubscribeRankFor(PlayerVO playerVO, bool showRank)
        {
            if (showRank)
            {
                // The watch is on rank_exp but the redraw reads rank and current_rank_exp, so both
                // are taken from the same PlayerVO at each change.
                this._rankSubscription = playerVO.ObserveEveryValueChanged(a => a.rank_exp).Subscribe(_ =>
                {
                    this.UpdateRank(playerVO.rank, playerVO.current_rank_exp);
                });
            }
            else
            {
                this.UpdateRank();
            }
          
        }
        private void UnsubscribeRank()
        {
            if(this._rankSubscription != null)
            {
                this._rankSubscription.Dispose();
                this._rankSubscription = null;
            }
        }

        /// <summary>
        /// ランク用
        /// </summary>
        private IDisposable _rankSubscription;
    }
}
