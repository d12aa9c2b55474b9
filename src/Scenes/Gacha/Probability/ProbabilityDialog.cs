/*
 * Shows a gacha's drop rates one step at a time, with a rate summary per item kind and a scrolling
 * list of items for the selected tab. Initialize sets the starting step from the player's progress
 * on that gacha, picks a tab, and calls UpdateStep. Step buttons, tab toggles and UpdateStep all
 * read the shared _currentShowStep and the toggles' isOn state. Every percentage is an item weight
 * divided by the total weight of all items in the step, so summaries and list rows use the same
 * denominator. List cells read the exchange-gift flag through a delegate, so flipping it only
 * needs a cell refresh.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.VO;
using Scenes.Shared.Icon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Gacha.Probability
{
	public class ProbabilityDialog : Jalriren.SceneController.DialogBase
	{
		[SerializeField]
		private GameObject _stepGroup;

		[SerializeField]
		private GameObject _rightStepButtonGO;

		[SerializeField]
		private GameObject _leftStepButtonGO;

		[SerializeField]
		private Text _stepText;

		[SerializeField]
		private RectTransform _scrollGroupRT;

		[SerializeField]
		private ProbabilityScrollView _scrollView;

		[SerializeField]
		private Toggle _unitToggle;

		[SerializeField]
		private Toggle _weaponToggle;

		[SerializeField]
		private Toggle _skillToggle;

		[SerializeField]
		private Text _unitTotalProbabilityText;

		[SerializeField]
		private Text _weaponTotalProbabilityText;

		[SerializeField]
		private Text _skillTotalProbabilityText;

		[SerializeField]
		private Text _itemTotalProbabilityText;

		[SerializeField]
		private GameObject _selectSummonDescriptionTextGo;

		/// <summary>親愛の欠片用</summary>
		[SerializeField]
		private GameObject _exChangeAreaGO;

		[SerializeField]
		private Text _changeButtonLabel;

		/// <summary>
		/// Steps keyed by step number; the step buttons treat the keys as running from 1 to Count.
		/// </summary>
		private Dictionary<int, GachaStepMasterVO> _gachaStepMasterVODic;

		/// <summary>
		/// Passed unchanged to every list cell as its detail-button handler.
		/// </summary>
		private Action<GachaItemMasterVO> _onClickDetails;

		/// <summary>
		/// Key into _gachaStepMasterVODic for the step now on screen; starts at 1.
		/// </summary>
		private int _currentShowStep;

		/// <summary>表示中の親愛の欠片表示</summary>
		private bool isDispExchangeGift { get; set; }

		/// <summary>初期化</summary>
		public void Initialize(int gachaCode, Dictionary<int, GachaStepMasterVO> gachaStepMasterVODic, Action<GachaItemMasterVO> onClickDetails)
		{
			isDispExchangeGift = false;
			_gachaStepMasterVODic = gachaStepMasterVODic;
			_onClickDetails = onClickDetails;
			GachaVO gacha = App.core.playerVO.gachas.FirstOrDefault((GachaVO a) => a.gacha_code == gachaCode);
			// A player with no record of this gacha starts at step 1; otherwise the stored
			// step_count is used as the dictionary key.
			_currentShowStep = ((gacha == null) ? 1 : gacha.step_count);
			// With a single step the step buttons and label stay hidden, so UpdateStepUI is not
			// needed.
			_stepGroup.SetActive(gachaStepMasterVODic.Count > 1);
			if (gachaStepMasterVODic.Count > 1)
			{
				UpdateStepUI();
			}
			_selectSummonDescriptionTextGo.SetActive(MasterVO.Instance.GachaMasterDic[gachaCode].select_count > 0);
			// InitTabs runs ResetTabState before any listener is attached, so choosing the first
			// tab here does not play a sound or trigger UpdateStep; that happens explicitly on the
			// next line.
			InitTabs();
			UpdateStep();
		}

		public void InitTabs()
		{
			ResetTabState();
			_unitToggle.onValueChanged.AddListener(delegate(bool isOn)
			{
				if (isOn)
				{
					SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
					UpdateStep();
				}
			});
			_weaponToggle.onValueChanged.AddListener(delegate(bool isOn)
			{
				if (isOn)
				{
					SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
					UpdateStep();
				}
			});
			_skillToggle.onValueChanged.AddListener(delegate(bool isOn)
			{
				if (isOn)
				{
					SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
					UpdateStep();
				}
			});
		}

		/// <summary>
		/// Turns on the first tab whose kind appears in the current step, checked in the order
		/// unit, weapon, skill book. If the step has none of the three kinds, no toggle is changed.
		/// Once InitTabs has attached listeners, turning a toggle on here fires its listener, which
		/// plays the select sound and runs UpdateStep.
		/// </summary>
		private void ResetTabState()
		{
			GachaStepMasterVO gachaStepMasterVO = _gachaStepMasterVODic[_currentShowStep];
			if (gachaStepMasterVO.gacha_item_masters.Exists((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.SOUL))
			{
				_unitToggle.isOn = true;
			}
			else if (gachaStepMasterVO.gacha_item_masters.Exists((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.WEAPON))
			{
				_weaponToggle.isOn = true;
			}
			else if (gachaStepMasterVO.gacha_item_masters.Exists((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK))
			{
				_skillToggle.isOn = true;
			}
		}

		/// <summary>
		/// Keeps the current tab if its kind still has items in the new step; otherwise falls back
		/// to ResetTabState's choice.
		/// </summary>
		private void ResetTabStateWhenChangeStep()
		{
			GachaStepMasterVO gachaStepMasterVO = _gachaStepMasterVODic[_currentShowStep];
			if ((gachaStepMasterVO.gacha_item_masters.Exists((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.SOUL) && _unitToggle.isOn) || (gachaStepMasterVO.gacha_item_masters.Exists((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.WEAPON) && _weaponToggle.isOn) || (gachaStepMasterVO.gacha_item_masters.Exists((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK) && _skillToggle.isOn))
			{
				return;
			}
			ResetTabState();
		}

		/// <summary>
		/// Must run after the tab state is settled, because UpdateListItem, called last, reads the
		/// toggles and counts the summary rows made visible above.
		/// </summary>
		private void UpdateStep()
		{
			GachaStepMasterVO gachaStepMasterVO = _gachaStepMasterVODic[_currentShowStep];
			if (gachaStepMasterVO.gacha_item_masters.Exists((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.SOUL))
			{
				_unitToggle.gameObject.SetActive(true);
				_unitTotalProbabilityText.transform.parent.gameObject.SetActive(true);
				SetTotalProbablityText(ItemMasterVO.ITEM_KIND.SOUL, gachaStepMasterVO, _unitTotalProbabilityText);
			}
			else
			{
				_unitToggle.gameObject.SetActive(false);
				_unitTotalProbabilityText.transform.parent.gameObject.SetActive(false);
			}
			if (gachaStepMasterVO.gacha_item_masters.Exists((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.WEAPON))
			{
				_weaponToggle.gameObject.SetActive(true);
				_weaponTotalProbabilityText.transform.parent.gameObject.SetActive(true);
				SetTotalProbablityText(ItemMasterVO.ITEM_KIND.WEAPON, gachaStepMasterVO, _weaponTotalProbabilityText);
			}
			else
			{
				_weaponToggle.gameObject.SetActive(false);
				_weaponTotalProbabilityText.transform.parent.gameObject.SetActive(false);
			}
			if (gachaStepMasterVO.gacha_item_masters.Exists((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK))
			{
				_skillToggle.gameObject.SetActive(true);
				_skillTotalProbabilityText.transform.parent.gameObject.SetActive(true);
				SetTotalProbablityText(ItemMasterVO.ITEM_KIND.SKILL_BOOK, gachaStepMasterVO, _skillTotalProbabilityText);
			}
			else
			{
				_skillToggle.gameObject.SetActive(false);
				_skillTotalProbabilityText.transform.parent.gameObject.SetActive(false);
			}
			// Items of any other kind get no tab; they are listed one by one, each with its own
			// rate, on a single summary line.
			if (gachaStepMasterVO.gacha_item_masters.Exists((GachaItemMasterVO a) => a.itemMaster.kind != (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK && a.itemMaster.kind != (int)ItemMasterVO.ITEM_KIND.WEAPON && a.itemMaster.kind != (int)ItemMasterVO.ITEM_KIND.SOUL))
			{
				_itemTotalProbabilityText.transform.parent.gameObject.SetActive(true);
				int totalWeight = gachaStepMasterVO.gacha_item_masters.Sum((GachaItemMasterVO a) => a.weight);
				string label = string.Empty;
				gachaStepMasterVO.gacha_item_masters.Where((GachaItemMasterVO a) => a.itemMaster.kind != (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK && a.itemMaster.kind != (int)ItemMasterVO.ITEM_KIND.WEAPON && a.itemMaster.kind != (int)ItemMasterVO.ITEM_KIND.SOUL).ForEach(delegate(GachaItemMasterVO a)
				{
					// The "0.0%" format multiplies by 100 and keeps one decimal: weight 10 out of
					// a total of 1000 gives "1.0%".
					string arg = ((float)a.weight / (float)totalWeight).ToString("0.0%");
					label += a.itemMaster.name + "：" + arg + "　";
				});
				_itemTotalProbabilityText.text = label;
			}
			else
			{
				_itemTotalProbabilityText.transform.parent.gameObject.SetActive(false);
			}
			UpdateListItem(gachaStepMasterVO);
		}

		/// <summary>
		/// Sums the weights of one kind for each rarity from 1 to 5 and shows each sum as a share
		/// of the whole step's weight. Rarities with zero weight are left out, and rarities outside
		/// 1–5 are never shown. Example: total 1000 with rarity-5 weight 30 gives "3.0%" for rarity
		/// 5.
		/// </summary>
		private void SetTotalProbablityText(ItemMasterVO.ITEM_KIND itemKind, GachaStepMasterVO stepMasterVO, Text targetText)
		{
			int totalWeight = stepMasterVO.gacha_item_masters.Sum((GachaItemMasterVO a) => a.weight);
			List<GachaItemMasterVO> list = stepMasterVO.gacha_item_masters.Where((GachaItemMasterVO a) => a.itemMaster.kind == (int)itemKind).ToList();
			string label = string.Empty;
			for (int rarity = 1; rarity <= 5; rarity++)
			{
				int num = 0;
				// Skill books are grouped by their ability's rarity rather than the gacha item's
				// own rarity, matching what ProbabilityListItem shows.
				num = ((itemKind != ItemMasterVO.ITEM_KIND.SKILL_BOOK) ? list.Where((GachaItemMasterVO a) => a.rarity == rarity).Sum((GachaItemMasterVO a) => a.weight) : list.Where((GachaItemMasterVO a) => a.itemMaster.activeAbilityMaster.rarity == rarity).Sum((GachaItemMasterVO a) => a.weight));
				if (num != 0)
				{
					string arg = ((float)num / (float)totalWeight).ToString("0.0%");
					label += GachaItemMasterVO.GetRarityLabel(itemKind, rarity) + "：" + arg + "　";
				}
			}
			targetText.text = label;
		}

		private void UpdateListItem(GachaStepMasterVO stepMaster)
		{
			int totalWeight = stepMaster.gacha_item_masters.Sum((GachaItemMasterVO a) => a.weight);
			List<GachaItemMasterVO> list = null;
			// The exchange area starts hidden and is shown only for the unit tab.
			_exChangeAreaGO.SetActive(false);
			if (_unitToggle.isOn)
			{
				_exChangeAreaGO.SetActive(true);
				list = stepMaster.gacha_item_masters.Where((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.SOUL).ToList();
			}
			else if (_skillToggle.isOn)
			{
				list = stepMaster.gacha_item_masters.Where((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK).ToList();
			}
			else if (_weaponToggle.isOn)
			{
				list = stepMaster.gacha_item_masters.Where((GachaItemMasterVO a) => a.itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.WEAPON).ToList();
			}
			// Counts the visible summary rows so the scroll area can sit below them.
			int num = 0;
			if (_unitTotalProbabilityText.transform.parent.gameObject.activeSelf)
			{
				num++;
			}
			if (_skillTotalProbabilityText.transform.parent.gameObject.activeSelf)
			{
				num++;
			}
			if (_weaponTotalProbabilityText.transform.parent.gameObject.activeSelf)
			{
				num++;
			}
			if (_itemTotalProbabilityText.transform.parent.gameObject.activeSelf)
			{
				num++;
			}
			// Each visible row moves the area down by 43 and reduces its height by 43. With two
			// rows: position (-2.6, -163), size (755, 339).
			_scrollGroupRT.anchoredPosition = new Vector2(-2.6f, -77f) + Vector2.down * 43f * num;
			_scrollGroupRT.sizeDelta = new Vector2(755f, 425f) + Vector2.down * 43f * num;
			List<ProbabilityListItemData> list2 = new List<ProbabilityListItemData>();
			foreach (GachaItemMasterVO item in list)
			{
				ProbabilityListItemData probabilityListItemData = new ProbabilityListItemData();
				probabilityListItemData.gachaItemMasaterVO = item;
				// Every row gets the whole step's total weight, so row percentages add up with the
				// summaries.
				probabilityListItemData.totalWeight = totalWeight;
				probabilityListItemData.onClick = _onClickDetails;
				// A lambda rather than a copied bool, so cells read the current flag each time
				// they redraw.
				probabilityListItemData.isDispExchangeGiftNum = (() => isDispExchangeGift);
				ProbabilityListItemData item2 = probabilityListItemData;
				list2.Add(item2);
			}
			_scrollView.Init(list2, fixPos: true);
		}

		/// <summary>
		/// No bounds check here; UpdateStepUI hides this button at the last step. Tabs are reset
		/// before UpdateStep because UpdateStep reads them.
		/// </summary>
		public void OnClickRightStep()
		{
			_currentShowStep++;
			UpdateStepUI();
			ResetTabStateWhenChangeStep();
			UpdateStep();
		}

		/// <summary>
		/// Hidden at step 1 by UpdateStepUI, so the step does not go below 1 through this button.
		/// </summary>
		public void OnClickLeftStep()
		{
			_currentShowStep--;
			UpdateStepUI();
			ResetTabStateWhenChangeStep();
			UpdateStep();
		}

		/// <summary>どちらかの内容を表示するボタンが押された際の処理</summary>
		public void OnClickSwitchButton()
		{
			// Only the existing cells are refreshed; the list itself is not rebuilt.
			isDispExchangeGift = !isDispExchangeGift;
			_changeButtonLabel.text = (isDispExchangeGift ? "▶通常表示" : "▶親愛の欠片表示");
			_scrollView.UpdateCells();
		}

		/// <summary>
		/// With 3 steps at step 3, the right button is hidden and the left one is shown.
		/// </summary>
		private void UpdateStepUI()
		{
			_rightStepButtonGO.SetActive(_currentShowStep < _gachaStepMasterVODic.Count);
			_leftStepButtonGO.SetActive(_currentShowStep > 1);
			_stepText.text = "Step " + _currentShowStep;
		}
	}
}
