/*
 * Shows the enemy phase of a guild hunt: HP and barrier gauges, the enemy's name, resistances and
 * barrier icon, a list of its drops, and a UI copy of its sprite chip. InitializeEnemyModule
 * stores the HuntingVO and then builds every view from it. Later HP and barrier changes go through
 * UpdateCurrentEnemyStatus, which rewrites that stored VO and refreshes only the gauges. The chip
 * is loaded from an asset bundle after an optional delay, rebuilt from the prefab's
 * SpriteRenderers as UI Images, and then recentred on its parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Guild
{
	public class GuildHuntEnemyModule : MonoBehaviour
	{
		[SerializeField] private Image _remainHPGauge;
		[SerializeField] private Text _remainHPText;
		[SerializeField] private GameObject _remainBarrierInfo;
		[SerializeField] private Image _remainBarrierGauge;
		[SerializeField] private Text _remainBarrierText;
		[SerializeField] private ShadingButton _battleStartButton;
		[SerializeField] private Image _battleStartFrame;
		[SerializeField] private GameObject _enemyPartsPrefab;
		[SerializeField] private Transform _enemyChipParent;
		[SerializeField] private Text _enemyNameText;
		[SerializeField] private Text _enemyTribeKindText;
		[SerializeField] private EnemyResistance _enemyResistance;
		[SerializeField] private GameObject _enemyBarrierInfoGO;
		[SerializeField] private RawImage _barrierKindIcon;
		[SerializeField] private GameObject _enemyDropListGO;
		[SerializeField] private GameObject _huntDropListItemPrefab;
		[SerializeField] private Material _alphaMaterial;
		[SerializeField] private Material _textAlphaMaterial;
		[SerializeField] private GameObject _descriptionWindowPrefab;
		[SerializeField] private GameObject _partySelectScreenPrefab;

		private HuntingVO _huntingVO;
		private List<DropListItem> _dropListItemList;
		private IDisposable _loadChipSub;

		/// <summary>
		/// Call this before UpdateCurrentEnemyStatus, which writes into the stored VO. The drop
		/// list is created lazily so ClearListItems has a list to walk the first time, and kept
		/// across calls so later calls destroy the earlier items.
		/// </summary>
		public void InitializeEnemyModule(HuntingVO huntingVO)
		{
			_huntingVO = huntingVO;
            _dropListItemList = _dropListItemList ?? new List<DropListItem>();
			UpdateHuntingData(_huntingVO);
			UpdateEnemyData();
		}

		/// <summary>
		/// Each gauge is the current value over the master maximum, e.g. enemy_hp 2500 of max_hp
		/// 10000 gives a fill of 0.25.
		/// </summary>
		public void UpdateHuntingData(HuntingVO huntingVO)
		{
			_remainHPGauge.fillAmount = (float)huntingVO.enemy_hp / huntingVO.masterVO.enemy_unit_master.max_hp;
			_remainHPText.text = "残りHP / " + huntingVO.enemy_hp;

			_remainBarrierGauge.fillAmount = (float)huntingVO.enemy_barrier_hp / huntingVO.masterVO.enemy_unit_master.attribute_barrier_hp;
			_remainBarrierText.text = "残り障壁 / " + huntingVO.enemy_barrier_hp;

		}

		public void UpdateCurrentEnemyStatus(int enemyHP, int enemyBarrierHP)
		{
			_huntingVO.enemy_hp = enemyHP;
			_huntingVO.enemy_barrier_hp = enemyBarrierHP;
			UpdateHuntingData(_huntingVO);
		}

		/// <summary>
		/// A barrier kind with no icon hides both barrier views, so enemies without a supported
		/// barrier show no barrier gauge.
		/// </summary>
		private void UpdateEnemyData()
		{
			EnemyUnitMasterVO enemyUnitMasterVO = _huntingVO.masterVO.enemy_unit_master;
			_enemyNameText.text = enemyUnitMasterVO.name;
			_enemyResistance.Initialize(enemyUnitMasterVO);
			Texture barrierKindTexture = GetBarrierKindTexture(enemyUnitMasterVO.attribute_barrier_kind);
			if (barrierKindTexture)
			{
				_enemyBarrierInfoGO.SetActive(true);
				_remainBarrierInfo.SetActive(true);
				_barrierKindIcon.texture = barrierKindTexture;
			}
			else
			{
				_enemyBarrierInfoGO.SetActive(false);
				_remainBarrierInfo.SetActive(false);
			}
            StartCoroutine(SetEnemyChip(enemyUnitMasterVO));
            CreateEnemyDropList();
        }

		/// <summary>
		/// The first sort orders by item_code descending. The second sort is stable, so it puts
		/// drop_type 2 entries first and keeps the code order within each group. Duplicates by
		/// item_code then collapse onto the first entry seen, which keeps the largest ratio.
		/// Example: entries (code 5, type 1, ratio 10) and (code 5, type 2, ratio 30) sort to type
		/// 2 first, so that entry is kept and its ratio stays 30.
		/// </summary>
		private void CreateEnemyDropList()
		{
			ClearListItems();
			List<DropItem> sortedDrops = _huntingVO.masterVO.enemy_group_master.currentDropItemMasters.OrderByDescending((DropItem a) => a.item_code).OrderByDescending((DropItem __) => __.drop_type == 2).ToList();
			List<DropItem> distinctDrops = new List<DropItem>();
			foreach (DropItem dropItem in sortedDrops)
			{
				DropItem keptDrop = distinctDrops.FirstOrDefault((DropItem a) => a.item_code == dropItem.item_code);
				if (keptDrop != null)
				{
					// Writes the larger ratio into the kept DropItem object itself.
					keptDrop.drop_ratio = ((keptDrop.drop_ratio > dropItem.drop_ratio) ? keptDrop.drop_ratio : dropItem.drop_ratio);
				}
				else
				{
					distinctDrops.Add(dropItem);
				}
			}
			foreach (DropItem distinctDrop in distinctDrops)
			{
				DropListItem dropListItem = UnityEngine.Object.Instantiate<GameObject>(_huntDropListItemPrefab).GetComponent<DropListItem>();
				dropListItem.Initialize(distinctDrop, _alphaMaterial, _textAlphaMaterial);
				dropListItem.transform.SetParent(_enemyDropListGO.transform, false);
				_dropListItemList.Add(dropListItem);
			}
		}

		/// <summary>
		/// Maps the barrier attribute to its icon. Any kind outside the five listed returns null,
		/// and the caller treats null as no barrier.
		/// </summary>
		private Texture GetBarrierKindTexture(int barrierKind)
		{
			UITextureAssets uiAssets = App.uiAssets;
			switch (barrierKind)
			{
				case (int)GameInfoVO.ATTR.FIRE:
					return uiAssets.iconAttrFire;
				case (int)GameInfoVO.ATTR.WATER:
					return uiAssets.iconAttrWater;
				case (int)GameInfoVO.ATTR.WIND:
					return uiAssets.iconAttrWind;
				case (int)GameInfoVO.ATTR.HOLY:
					return uiAssets.iconAttrLight;
				case (int)GameInfoVO.ATTR.CURSE:
					return uiAssets.iconAttrDark;
			}
			return null;
		}

		/// <summary>
		/// Clearing first disposes any earlier pending load so its callback cannot add parts to the
		/// new chip.
		/// </summary>
		public IEnumerator SetEnemyChip(EnemyUnitMasterVO enemyUnitMasterVO, float offset = 0.0f)
		{
            ClearEnemyChip();
            yield return new WaitForSeconds(offset);

            _loadChipSub = SceneLoader.Instance.LoadAssetBundleAsync(enemyUnitMasterVO.chip_path, delegate (UnityEngine.Object asset)
            {
                Transform transform = (asset as GameObject).transform;
                GameObject gameObject = transform.FindDeep("Base");
                SpriteRenderer[] componentsInChildren = gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
                // Parts are instantiated in ascending sortingOrder. Later siblings draw over
                // earlier ones in UI, so the sprite layering is kept.
                IOrderedEnumerable<SpriteRenderer> orderedEnumerable = componentsInChildren.OrderBy(sr => sr.sortingOrder);
                foreach (SpriteRenderer partRenderer in orderedEnumerable)
                {
                    if (partRenderer.sprite == null || partRenderer.name == "Shadow")
                    {
                        continue;
                    }
                    RectTransform rectTransform = UnityEngine.Object.Instantiate(_enemyPartsPrefab).transform as RectTransform;
                    rectTransform.SetParent(_enemyChipParent, false);
                    rectTransform.localRotation = partRenderer.transform.localRotation;
                    rectTransform.GetComponent<Image>().sprite = partRenderer.sprite;
                    rectTransform.sizeDelta = new Vector2(partRenderer.sprite.rect.width, partRenderer.sprite.rect.height);
                    // Converts the sprite's pixel pivot to the normalized pivot a RectTransform
                    // uses, e.g. pivot (32, 16) on a 64x64 rect gives (0.5, 0.25).
                    rectTransform.pivot = new Vector2(partRenderer.sprite.pivot.x / partRenderer.sprite.rect.width, partRenderer.sprite.pivot.y / partRenderer.sprite.rect.height);
                    // Positions are scaled by 100, e.g. a local position of (0.5, 0.2) becomes
                    // (50, 20).
                    rectTransform.anchoredPosition = partRenderer.transform.localPosition * 100f;
                    // Parts nested one level below a sub-node also get that parent's offset added,
                    // e.g. a parent at (1, 0) moves (50, 20) to (150, 20). Deeper ancestors are
                    // not added.
                    if (partRenderer.transform.parent.gameObject.name != "Base")
                    {
                        Transform parent = partRenderer.transform.parent;
                        rectTransform.anchoredPosition += 100f * new Vector2(parent.localPosition.x, parent.localPosition.y);
                    }
                }
                CheckAndFixEnemyChipPos();
            });
        }

        /// <summary>
        /// Finds the bounding box of all parts in anchored space and shifts every part so the box
        /// is centred on the parent's origin.
        /// </summary>
        private void CheckAndFixEnemyChipPos()
        {
            List<float> mx = new List<float>();
            List<float> my = new List<float>();
            List<float> minX = new List<float>();
            List<float> minY = new List<float>();

            foreach (Transform child in _enemyChipParent.transform) {
                RectTransform rt = child as RectTransform;
                // Right edge is position plus the width share past the pivot. The left edge below
                // is position minus the share before it, e.g. x 10, width 100, pivot 0.5 gives
                // right 60 and left -40.
                mx.Add(rt.anchoredPosition.x + rt.sizeDelta.x * (1.0f - rt.pivot.x));
                my.Add(rt.anchoredPosition.y + rt.sizeDelta.y * (1.0f - rt.pivot.y));
                minY.Add(rt.anchoredPosition.y - rt.sizeDelta.y * (rt.pivot.y));
                minX.Add(rt.anchoredPosition.x - rt.sizeDelta.x * (rt.pivot.x));
            }

            // In that example the offset is (60 + -40) / 2 = 10, so the part moves to x 0.
            float xOffset = (mx.Max(a=>a) + minX.Min(a=>a)) * 0.5f;
            float yOffset = (my.Max(a=>a) + minY.Min(a=>a)) * 0.5f;
            foreach (Transform child in _enemyChipParent.transform)
            {
                RectTransform rt = child as RectTransform;
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x - xOffset, rt.anchoredPosition.y - yOffset);
            }
        }

        private void ClearEnemyChip()
        {
            if (_loadChipSub != null)
            {
                _loadChipSub.Dispose();
                _loadChipSub = null;
            }
            foreach (Transform item in _enemyChipParent)
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }
        }

        public void OnClickTipsButton()
		{
		}

		public void OnClickBattleStart()
		{
		}

		/// <summary>
		/// Destroys every instantiated drop row and empties the list so CreateEnemyDropList can
		/// rebuild it from scratch.
		/// </summary>
		private void ClearListItems()
		{
			foreach (DropListItem dropListItem in _dropListItemList)
			{
				UnityEngine.Object.Destroy(dropListItem.gameObject);
			}
			_dropListItemList.Clear();
		}

		private class DropListItem : MonoBehaviour
		{

			public void Initialize(DropItem dropItem, Material alphaMaterial, Material textAlphaMaterial)
			{
			}
		}
	}
}
