/*
 * Drives a blacksmith screen with three modes: browsing owned weapons, picking material weapons to
 * enhance a base weapon, and picking weapons to sell. Initialize wires callbacks from the info
 * panels and list groups back into this dialog, then Show enters browse mode. Each mode switch
 * toggles which list group and info panel are active and records the mode in _state. The return
 * button reads _state to decide whether to close or go back to browsing. Selling and enhancing
 * both go through App.proxy.weaponProxy, and on success they rebuild lists and refresh the
 * owned/max weapon count text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Jalriren.SceneController;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Unit.List.MaterialWeapon;
using Scenes.Unit.List;
using Jalriren.Util;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithDialog : DialogBase
	{
		[SerializeField]
		private BlackSmithWeaponListGroup _weaponListGroup;
		[SerializeField]
		private MaterialWeaponListGroup _materialWeaponListGroup;
		[SerializeField]
		private BlackSmithSellWeaponListGroup _sellWeaponListGroup;
		[SerializeField]
		private BlackSmithWeaponInfo _weaponInfo;
		[SerializeField]
		private BlackSmithSellInfo _sellWeaponInfo;
		[SerializeField]
		private Text _headerText;
		[SerializeField]
		private Text _haveWeaponNumText;

		[SerializeField]
		private GameObject _expandWeaponMaxNumDialogprefab;
		[SerializeField]
		private GameObject _sellConfirmDialogprefab;

		/// <summary>
		/// Invoked only when the return button closes the dialog from browse mode.
		/// </summary>
		private System.Action _onCloseCallback;
		private STATE _state;
		/// <summary>
		/// The running enhancement-effect coroutine, kept so OnEndProdceEffect can stop it if the
		/// modal is dismissed early; it is nulled once stopped.
		/// </summary>
		private IEnumerator _produceEffectOp;

		public void Initialize(System.Action onCloseCallback = null)
		{
			_onCloseCallback = onCloseCallback;

			// The info panel gets _weaponListGroup.UpdateDatas directly, so it can make the owned
			// list redraw without going through this dialog.
			_weaponInfo.Initialize(
				OnClickToProduceButton,
				OnClickProduceButton,
				OnClickProduceAutoSelectButton,
				_weaponListGroup.UpdateDatas
			);
			_weaponListGroup.Initialize(OnSelectedHaveWeaponListItem, OnClickToSellIcon);
			_materialWeaponListGroup.Initialize(OnSelectedMaterialWeaponSkillListItem);

			_sellWeaponListGroup.Initialize(OnClickSellListItem);
			_sellWeaponInfo.Initialize(
				OnClickSellButton,
				OnClickSellAutoSelectButton
			);

			// Initialize must run before Show, since Show relies on the list groups already
			// holding their callbacks.
			Show();
		}

		public void Show()
		{
			SetState(STATE.VIEW_WEAPON);

			// ToList passes a new List instance holding the player's weapons.
			List<WeaponVO> weapons = App.core.playerVO.weapons.ToList();
			_weaponListGroup.InitListData(weapons);
			_weaponListGroup.gameObject.SetActive(true);
			// Passes the selection the list group settled on while building its rows, or null when
			// there are no weapons, which hides the info panel.
			OnSelectedHaveWeaponListItem(_weaponListGroup.selectedWeaponVO);

			UpdateWeaponHaveNumText();
		}

		void UpdateWeaponHaveNumText()
		{
			// Called after a sale, an enhancement and a cap expansion, so the owned/max count
			// stays current.
			_haveWeaponNumText.text = App.core.playerVO.weapons.Count.ConvertIntegerToCommaString() + "/" +
				App.core.playerVO.max_weapon_count.ConvertIntegerToCommaString();
		}

		void OnSelectedHaveWeaponListItem(WeaponVO weaponVO)
		{
			if (weaponVO != null)
			{
				_weaponInfo.Set(weaponVO);
				_weaponInfo.gameObject.SetActive(true);
			}
			else
			{
				_weaponInfo.gameObject.SetActive(false);
			}
		}

		public void OnClickExpandWeaponMaxNum()
		{
			// The expand dialog gets UpdateWeaponHaveNumText as its callback, so the new cap shows
			// when it reports back.
			IncreaseWeaponCountDialog dialog = Instantiate(_expandWeaponMaxNumDialogprefab).GetComponent<IncreaseWeaponCountDialog>();
			dialog.Initialize(UpdateWeaponHaveNumText);
			DialogManager.Open(dialog);
		}

		//装備品強化を選択
		public void OnClickToProduceButton(WeaponVO weaponVO)
		{
			_materialWeaponListGroup.gameObject.SetActive(true);
			_weaponListGroup.gameObject.SetActive(false);

			_materialWeaponListGroup.InitListData(weaponVO);

			gameObject.Refresh();
			SetState(STATE.SELECT_PRODUCE_MATERIAL);
		}

		//売却アイコンクリック
		public void OnClickToSellIcon()
		{
			_weaponListGroup.gameObject.SetActive(false);
			_sellWeaponListGroup.gameObject.SetActive(true);
			_weaponInfo.gameObject.SetActive(false);
			_sellWeaponInfo.gameObject.SetActive(true);

			// InitListData also reports an empty selection, which resets the sell panel's totals
			// and disables its sell button.
			_sellWeaponListGroup.InitListData();

			gameObject.Refresh();
			SetState(STATE.SELL_WEAPON);
		}

		//売却パートのリストをクリックした時
		public void OnClickSellListItem(List<WeaponVO> weapons)
		{
			// Example: selecting two weapons whose masters give 50 and 30 sell currency shows a
			// count of 2 and 80 currency.
			_sellWeaponInfo.SetData(weapons.Count, weapons.Sum(a => a.master.selling_item_num));
		}

		//売却決定ボタンを押した時
		public void OnClickSellButton()
		{
			List<WeaponVO> weapons = _sellWeaponListGroup.SelectedWeaponCodes();

			//売却パーツの中に、編成選択リストで選択されている武器がいたら、選択されて無い状態にする
			if (_weaponListGroup.selectedWeaponVO != null &&
			    weapons.Any(a => a.id == _weaponListGroup.selectedWeaponVO.id))
			{
				// Clearing the browse selection makes the next row build pick the first remaining
				// weapon instead of keeping a sold one.
				_weaponListGroup.RemoveSelectedWeapon();
			}

			BlackSmithSellConfirmDialog dialog = Instantiate(_sellConfirmDialogprefab).GetComponent<BlackSmithSellConfirmDialog>();
			// The confirm dialog calls back only once the user accepts, either directly or after
			// its warning. On success the confirm dialog closes, the sell list is rebuilt from the
			// player's weapons and the count is refreshed.
			dialog.Initialize(weapons, () =>
			{
				App.proxy.weaponProxy.SellWeapons(
				weapons.Select(a => a.id).ToList(),
				() =>
				{
					dialog.Close();
					ShortMessage.Show("売却完了");
					_sellWeaponListGroup.InitListData();
					UpdateWeaponHaveNumText();
				});
			});

			DialogManager.Open(dialog);
		}

		//おまかせ選択(売却)
		public void OnClickSellAutoSelectButton()
		{
			// Keeps, in the list group's sort order, only weapons that are not favorited, are
			// level 1 with zero exp, are not equipped, are rarity 2 or lower and are not
			// produce-only. None of these can trigger the confirm dialog's warnings (rarity 3+,
			// level above 1, equipped).
			List<WeaponVO> sortedWeaponList = _sellWeaponListGroup.SortedWeaponList().Where(a => !a.favorited && a.level == 1 && a.exp == 0 && a.unit_id <= 0 && a.master.rarity <= 2 && !a.master.isOnlyProduceItem).ToList();
			_sellWeaponListGroup.OnClickAutoSelectButton(sortedWeaponList);
			_sellWeaponInfo.SetData(sortedWeaponList.Count, sortedWeaponList.Sum(a => a.master.selling_item_num));
			ShortMessage.Show("おまかせ選択を行いました");
		}

		//おまかせ選択(強化)
		public void OnClickProduceAutoSelectButton(WeaponVO baseWeaponVO)
		{
			// Enhancement candidates use the same unfavorited, untouched, unequipped filter, but
			// any rarity is allowed.
			List<WeaponVO> sortedWeaponList = _materialWeaponListGroup.SortedWeaponList().Where(a => !a.favorited && a.level == 1 && a.exp == 0 && a.unit_id <= 0).ToList();
			// Keeps the shortest prefix whose summed material exp reaches max level. Example: exp
			// 100, 200, 300 with 250 needed stops at i=1 (total 300) and keeps two. If no prefix
			// reaches max, every candidate is kept.
			for (int i = 0; i < sortedWeaponList.Count; i++)
			{
				int total = sortedWeaponList.Take(i + 1).Sum(a => a.materialGetExp);
				if (_weaponInfo.IsLevelMaxAfterProduce(total))
				{
					sortedWeaponList = sortedWeaponList.Take(i + 1).ToList();
					break;
				}
			}

			_materialWeaponListGroup.OnClickAutoSelectButton(sortedWeaponList);
			// Reuses the manual selection handler, so the preview and max-level state match a
			// manual pick.
			OnSelectedMaterialWeaponSkillListItem(baseWeaponVO, sortedWeaponList);

			ShortMessage.Show("おまかせ選択を行いました");
		}

		void OnSelectedMaterialWeaponSkillListItem(WeaponVO baseWeaponVO, List<WeaponVO> materialWeaponVOs)
		{
			// A null material list counts as zero exp.
			int materialGetExp = materialWeaponVOs != null ? materialWeaponVOs.Sum(a => a.materialGetExp) : 0;
			_weaponInfo.SetAsProduce(baseWeaponVO, materialGetExp);
			// Passes whether the base weapon would reach max level with this much material exp.
			_materialWeaponListGroup.UpdateWeaponLevelStatus(_weaponInfo.IsLevelMaxAfterProduce(materialGetExp));
		}

		//強化の処理
		void OnClickProduceButton(WeaponVO weaponVO)
		{
			List<WeaponVO> materialWeaponVOs = _materialWeaponListGroup.SelectedWeaponCodes();

			App.proxy.weaponProxy.Compose(weaponVO, materialWeaponVOs, newWeaponVO =>
			{
				//ローディングを出す。演出が終わった後に消す
				CanvasModal.Instance.Show(() =>
				{
					//演出完了を待たない場合
					_weaponInfo.SetProduceEffectActive(false);
					OnEndProdceEffect(newWeaponVO);
				});

				// Stored before starting, so OnEndProdceEffect can stop it.
				_produceEffectOp = _materialWeaponListGroup.ShowProduceEffects(() =>
				{
					//演出終了したら、キャンバスを消す
					OnEndProdceEffect(newWeaponVO);
				});

				// Points the browse selection at the returned weapon object, so going back keeps
				// the enhanced weapon selected.
				_weaponListGroup.UpdateSelectedWeaponVO(newWeaponVO);
				_weaponInfo.SetProduceEffectActive(true);
				UpdateWeaponHaveNumText();

				StartCoroutine(_produceEffectOp);
			});
		}

		void OnEndProdceEffect(WeaponVO newWeapon)
		{
			// Skips stopping when the coroutine was already stopped and cleared by an earlier
			// call.
			if (_produceEffectOp != null)
			{
				StopCoroutine(_produceEffectOp);
				_produceEffectOp = null;
			}

			// Rebuilds the material list for the enhanced weapon and resets the preview to zero
			// material exp.
			_materialWeaponListGroup.InitListData(newWeapon);
			_weaponInfo.SetAsProduce(newWeapon, 0);
			ShortMessage.Show("装備を強化しました");
			CanvasModal.Instance.Hide();
		}

		//画面ステート

		void SetState(STATE state)
		{
			// Only records the state and sets the header; the callers toggle the panels.
			_state = state;
			switch (_state)
			{
				case STATE.VIEW_WEAPON:
					_headerText.text = "装備一覧";
					break;
				case STATE.SELECT_PRODUCE_MATERIAL:
					_headerText.text = "強化素材選択";
					break;
				case STATE.SELL_WEAPON:
					_headerText.text = "装備売却";
					break;
			}
		}

		// 戻るボタンを押した時の処理

		public void OnClickReturnButton()
		{
			// Back from either sub-mode hides that mode's panels and re-runs Show, which rebuilds
			// the owned list from the player's current weapons.
			switch (_state)
			{
				case STATE.VIEW_WEAPON:
					if (_onCloseCallback != null)
					{
						_onCloseCallback();
					}
					Close();
					break;
				case STATE.SELECT_PRODUCE_MATERIAL:
					_materialWeaponListGroup.gameObject.SetActive(false);
					Show();
					break;
				case STATE.SELL_WEAPON:
					_sellWeaponListGroup.gameObject.SetActive(false);
					_sellWeaponInfo.gameObject.SetActive(false);
					Show();
					break;
			}
		}

		enum STATE
		{
			VIEW_WEAPON,
			SELECT_PRODUCE_MATERIAL,
			SELL_WEAPON,
		}
	}
}
