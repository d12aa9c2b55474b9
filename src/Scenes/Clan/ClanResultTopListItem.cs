/*
 * Fills one of the top three ranking rows with the clan's name, points, rank text and rank frame,
 * then loads the clan's tower asset into _objectParent. The kind of asset is chosen from its path,
 * and each load callback disposes its own subscription once the asset has been placed. For chips,
 * a coroutine waits for the parent to be active and then re-enables the chip a frame later.
 */
using System;
using System.Collections;
using System.IO;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Clan
{
    public class ClanResultTopListItem : MonoBehaviour
    {
        [SerializeField] private Transform _objectParent = null;
        [SerializeField] private Text _clanNameText = null;
        [SerializeField] private Scenes.Shared.ImageNum _clanPointImageNum = null;
        [SerializeField] private Image _rankFrameImage = null;
        [SerializeField] private Text _rankNumText = null;

        private IDisposable _currentLoadingSub = null;

        private ChipController _chip;

        Coroutine _currentCoroutine;
        public void SetData(ClanRankingVO clanRankingVO)
        {
            ClanMasterVO clanMasterVO = MasterVO.Instance.ClanMasterDic[clanRankingVO.code];
            string path = clanMasterVO.ranking_tower_asset_path;
            _clanNameText.text = clanMasterVO.name;
            _clanPointImageNum.CreateNum(clanRankingVO.point, ImageNum.ALIGNMENT.RIGHT);
            // The rich-text tag draws the # at size 18 before the rank number.
            _rankNumText.text = "<size=18>#</size>" + clanRankingVO.ranking.ToString();

            // Rank 1 gets the gold frame, rank 2 silver, and any other rank bronze.
            var tex = clanRankingVO.ranking == 1 ? App.uiAssets.iconRankingGold :
            clanRankingVO.ranking == 2 ? App.uiAssets.iconRankingSilver :
            App.uiAssets.iconRankingBronze;
            // Each call creates a new sprite that covers the whole texture with a centred pivot.
            _rankFrameImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            // Chip bundle paths become chips, paths containing texture2d become a RawImage on the
            // parent, and any other path becomes an instantiated prefab sized 150 by 150.
            if (path.Contains(AssetBundlePaths.char_chip_path) ||
                path.Contains(AssetBundlePaths.enemy_chip_path))
            {
                _currentLoadingSub = SceneLoader.Instance.LoadAssetBundleAsync(path, asset =>
                {
                    _chip = ChipController.Create(asset as GameObject, _objectParent, 1f, false, "wait");
                    _chip.SetSortingGroup("GlobalMenu", 2);
                    _chip.SetScale(0.8f);
                    // DisposeSubscription also stops _currentCoroutine, so it must run before
                    // StartCoroutine; otherwise the new SetWait would be stopped at once.
                    DisposeSubscription();
                    _currentCoroutine = StartCoroutine(SetWait());
                });
            }
            else if (path.Contains("texture2d"))
            {
                _currentLoadingSub = SceneLoader.Instance.LoadAssetBundleAsync(path, asset =>
                {
                    var rawImage = _objectParent.gameObject.AddComponent<RawImage>();
                    rawImage.texture = asset as Texture2D;
                    DisposeSubscription();
                });
            }
            else
            {
                _currentLoadingSub = SceneLoader.Instance.LoadAssetBundleAsync(path, asset =>
                {
                    GameObject obj = GameObject.Instantiate(asset as GameObject, _objectParent);
                    obj.GetRectTransform().sizeDelta = new Vector2(150, 150);

                    // ここでリソースを解放します
                    DisposeSubscription();
                });
            }
        }

        private IEnumerator SetWait()
        {
            // Once the parent is active, the chip is turned off and then on again a frame later,
            // so its disable and enable handlers run.
            yield return new WaitWhile(() => !_objectParent.gameObject.activeSelf || _chip == null);
            _chip.gameObject.SetActive(false);
            Utils.NextFrameCall(() =>
            {
                _chip.gameObject.SetActive(true);
            });
        }

        public void DisposeSubscription()
        {
            if (_currentLoadingSub != null)
            {
                _currentLoadingSub.Dispose();
                _currentLoadingSub = null;
            }
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }
        }

        private void OnDestroy()
        {
            // すでにロード中のリソースが読み込まれた時の為にここでも解放します
            DisposeSubscription();
        }
    }
}
