/*
 * Shows the details of one tower before entry: its title, group schedule markers, an optional NPC
 * with a face image loaded from an asset bundle, and a row of drop item icons. The buttons load
 * the tower scene, a ranking dialog, the shop or a schedule dialog for the TowerMasterVO stored by
 * Initialize. Update keeps the drop row's arrows in step with its scroll position. Dispose
 * releases any pending image load before running the optional close callback.
 */
using System;
using System.Linq;
using Jalriren.Sound;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;
using DG.Tweening;
using Jalriren.Extensions;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.SceneController;
using Scenes.Shared;
using Jalriren.UI;
using Scenes.Ranking;

namespace Scenes.World
{
    public class TowerInfoScreen : ScreenBase
    {
        [SerializeField]
        private Text _titleText;

        [SerializeField]
        private GameObject _npcContainer;

        [SerializeField]
        private RawImage _npcImage;

        [SerializeField]
        private Text _npcNameText;

        [SerializeField]
        private Text _npcSpeechText;

        [SerializeField]
        private GameObject _rankingDialogPrefab;

        [SerializeField]
        private GameObject _dropItemIconPrefab;

        [SerializeField]
        private ScrollRect _dropItemListScrollRect;

        [SerializeField]
        private GameObject _dropItemLeftArrow;

        [SerializeField]
        private GameObject _dropItemRightArrow;

        [SerializeField]
        private GameObject _scheduleButtonGO;

        [SerializeField]
        private List<GameObject> _groupListGO;

        [SerializeField]
        private GameObject _towerScheduleDialogPrefab;

        /// <summary>
        /// Drop rows with this many icons or more become scrollable.
        /// </summary>
        private readonly int DISPLAYABLE_DROP_ITEMS_COUNT = 6;

        private readonly float DROP_ITEM_ICON_SIZE = 91.44f;

        /// <summary>
        /// Shop code passed to ShopSceneController.Load by the shop button.
        /// </summary>
        private readonly int SHOP_CODE = 6;

        private TowerMasterVO _towerMasterVO;

        private Action _onClose;

        /// <summary>
        /// Handle for the pending NPC face load; null when nothing is loading.
        /// </summary>
        private IDisposable _subscriptionNpcImage;

        protected override void Dispose()
        {
            CancelLoadingNpcImage();
            if (_onClose != null)
            {
                _onClose.Invoke();
            }
            base.Dispose();
        }

        /// <summary>
        /// この塔に入るを押された時
        /// </summary>
        public void OnClickEnter()
        {
            TowerSceneController.Load(_towerMasterVO);
        }

        /// <summary>
        /// ランキングを押された時
        /// </summary>
        public void OnClickRankingButton()
        {
            RankingDialog.Create(_rankingDialogPrefab, _towerMasterVO);
        }

        /// <summary>
        /// ショップを押された時
        /// </summary>
        public void OnClickShopButton()
        {
            int shopCode = SHOP_CODE;
            ShopSceneController.Load(null, shopCode);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(TowerMasterVO towerMasterVO, Action onClose = null)
        {
            _towerMasterVO = towerMasterVO;
            _onClose = onClose;

            _titleText.text = towerMasterVO.name;

            SetGroupSchedule();

            // The NPC section is filled only when the tower has an NPC code; otherwise the
            // container is not touched.
            if (!towerMasterVO.npc_code.IsNullOrEmpty())
            {
                _npcContainer.SetActive(true);
                _npcNameText.text = towerMasterVO.npcMasterVO.name;
                _npcSpeechText.text = towerMasterVO.message;
                LoadNpcImage();
            }

            CreateDropItemList();
            // childCount counts every child of the content, so six icons make the row scrollable
            // and show both arrows, while five leave it fixed with both arrows hidden.
            _dropItemListScrollRect.horizontal = _dropItemListScrollRect.content.childCount >= DISPLAYABLE_DROP_ITEMS_COUNT;
            _dropItemLeftArrow.SetActive(_dropItemListScrollRect.horizontal);
            _dropItemRightArrow.SetActive(_dropItemListScrollRect.horizontal);
        }

        private void Update()
        {
            // Arrows follow the scroll position only for scrollable rows. The 0.01 and 0.99
            // margins hide the left arrow at the start and the right one at the end, so at x = 0
            // only the right arrow shows.
            if (_dropItemListScrollRect.horizontal)
            {
                _dropItemLeftArrow.SetActive(_dropItemListScrollRect.normalizedPosition.x > 0.01f);
                _dropItemRightArrow.SetActive(_dropItemListScrollRect.normalizedPosition.x < 0.99f);
            }
        }

        private void CreateDropItemList()
        {
            var dropItems = _towerMasterVO.currentDropItemMasters;
            // An item that appears in several drop masters gets a single icon.
            var itemCodes = dropItems.Select(a => a.item_code).Distinct().ToList();

            foreach (var itemCode in itemCodes)
            {
                var dropItemIcon = Instantiate(_dropItemIconPrefab).GetComponent<DropItemIcon>();
                // Parenting with worldPositionStays false keeps the prefab's local layout under
                // the scroll content.
                dropItemIcon.transform.SetParent(_dropItemListScrollRect.content, false);
                dropItemIcon.GetRectTransform().anchoredPosition = Vector2.zero;
                dropItemIcon.Initialize(itemCode, 0, 0,DROP_ITEM_ICON_SIZE);

                // The foreach variable is fresh on each iteration, so each icon's listener opens
                // the detail dialog for its own item code.
                dropItemIcon.gameObject.AddComponent<MyButton>().onClick.AddListener(() =>
                {
                    SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE);
                    DialogManager.OpenItemDetailDialog(itemCode);
                });
            }
        }

        private void SetGroupSchedule()
        {
            _groupListGO.ForEach(a => a.SetActive(false));
            // The schedule button appears only when the tower has at least one group entry.
            _scheduleButtonGO.SetActive(! (_towerMasterVO.groups.Count == 0));

            var currentGroup = _towerMasterVO.currentTowerGroupMaster;
            // Group numbers index _groupListGO directly, and entry 0 stands for no current group
            // or an empty one. For groups 1 and 3, entries 1 and 3 are shown, so the list needs
            // more entries than the largest group number.
            if( currentGroup == null || currentGroup.groups.Count == 0) 
            {
              _groupListGO[0].SetActive(true);    
            }
            else
            {
                currentGroup.groups.ForEach(num =>
                {
                    _groupListGO[num].SetActive(true);
                });
            }
        }

        public void OnClickScheDuleButton()
        {
            var dialog = Instantiate(_towerScheduleDialogPrefab).GetComponent<TowerScheduleDialog>();
            dialog.Initialize(_towerMasterVO);
            DialogManager.Open(dialog, true, false);
        }

        private void LoadNpcImage()
        {
            // The image stays hidden until the asset arrives.
            _npcImage.enabled = false;
            var path = _towerMasterVO.npcMasterVO.ShopFacePath;
            _subscriptionNpcImage = SceneLoader.Instance.LoadAssetBundleAsync(path, asset =>
            {
                // The subscription is released before the texture is set. If the asset is not a
                // Texture2D, the as cast leaves the texture null while the image is still enabled.
                CancelLoadingNpcImage();
                _npcImage.texture = asset as Texture2D;
                _npcImage.enabled = true;
            });
        }

        private void CancelLoadingNpcImage()
        {
            // After the first call the field is null and later calls do nothing, so Dispose can
            // call this even after the load has finished.
            if (_subscriptionNpcImage == null) return;

            _subscriptionNpcImage.Dispose();
            _subscriptionNpcImage = null;
        }
    }

}
