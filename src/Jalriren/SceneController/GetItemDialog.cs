/*
 * Shows rewards in pages of eight item icons, with an optional page of unit icons after them. Each
 * OnClick moves on a page, or AutoClick does it every 0.8 seconds. Paging replays the animations
 * through a CloseOperation that does not destroy and then OpenOperation, so the rank-up check in
 * onBeforeClose runs only on the final close. With no items but some units, the unit page shows
 * first. Clicking an icon stops auto-advance and opens a detail dialog on top.
 */
using Jalriren.VO;
using Scenes.Shared.Icon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class GetItemDialog : DialogBase
	{
		/// <summary>
		/// showItemVOs uses a literal 8 too, so both must stay in step.
		/// </summary>
		private const int MAX_NUM_IN_PAGE = 8;

		[SerializeField]
		private Text _text;

		[SerializeField]
		private GameObject _itemIconPrefab;

		[SerializeField]
		private GameObject _dropItemIconPrefab;

		[SerializeField]
		private Transform _itemIconParent;

		[SerializeField]
		private Sound.SEData _treasureSE;

		[SerializeField]
		private GameObject _getItemLogoGO;

		[SerializeField]
		private GameObject _getUnitLogoGO;

		private int _page;

		private List<ItemVO> _itemVOs;

		private List<UnitVO> _unitVOs;

		/// <summary>
		/// Handle to the latest AutoClick run, stopped when the user opens a detail dialog or the
		/// dialog closes.
		/// </summary>
		private Coroutine _currentCoroutine;

		protected override string InAnimName
		{
			get
			{
				return "get_dialog_in";
			}
		}

		protected override string OutAnimName
		{
			get
			{
				return "get_dialog_out";
			}
		}

		private List<ItemVO> showItemVOs
		{
			get
			{
				// Example: with 19 items, page 0 holds 0–7, page 1 holds 8–15, page 2 holds 16–18,
				// and page 3 is empty, which OnClick treats as the end of the items.
				return Enumerable.ToList<ItemVO>(Enumerable.Take<ItemVO>(Enumerable.Skip<ItemVO>(this._itemVOs, this._page * 8), 8));
			}
		}

		public static GetItemDialog Build(List<ItemVO> itemVOs, string label, Action onShowAllItems = null, List<UnitVO> unitVOs = null, bool autoClose = false, bool isAfterBattle = false)
		{
			GetItemDialog component = UnityEngine.Object.Instantiate<GameObject>(DialogManager.getItemDialogPrefab).GetComponent<GetItemDialog>();
			component.Initialize(itemVOs, label, onShowAllItems, unitVOs, autoClose, isAfterBattle);
			return component;
		}

		public void Initialize(List<ItemVO> itemVOs, string label, Action onShowAllItems, List<UnitVO> unitVOs = null, bool autoClose = false, bool isAfterBattle = false)
		{
			this._text.text = label;
			this._itemVOs = itemVOs;
			this._page = 0;
			// Assigned with =, which replaces any earlier handler, so this must run before
			// DialogManager.Open appends the modal cleanup.
			base.onBeforeClose = delegate
			{
				Jalriren.Core.App.CheckRankUp(onShowAllItems, isAfterBattle);
			};
			if (autoClose)
			{
				this._currentCoroutine = base.StartCoroutine("AutoClick");
			}
			if (itemVOs.Count > 0)
			{
				Jalriren.Core.SoundManager.Instance.PlaySE(this._treasureSE);
			}
			// In the unit-only case _unitVOs stays null. The first OnClick then finds no items and
			// no units and closes.
			if (itemVOs.Count == 0 && unitVOs != null)
			{
				Jalriren.Core.SoundManager.Instance.PlaySE(this._treasureSE);
				this.CreateUnitList(unitVOs);
			}
			else
			{
				// Kept for later, and shown once the item pages run out.
				this._unitVOs = unitVOs;
				this.CreateItemList(this.showItemVOs);
			}
		}

		private void CreateItemList(List<ItemVO> showItemVOs)
		{
			this._getItemLogoGO.SetActive(true);
			this._getUnitLogoGO.SetActive(false);
			this._itemIconParent.DestroyAllChild(string.Empty);
			foreach (ItemVO item in showItemVOs)
			{
				// Kinds 2 and 3 use the drop icon prefab with flags taken from the kind; every
				// other kind uses the plain item icon.
				bool unitSpecialDrop = item.dropKind == 2;
				bool weaponSpecialDrop = item.dropKind == 3;
				if (!unitSpecialDrop && !weaponSpecialDrop)
				{
					ItemIcon itemIcon = UnityEngine.Object.Instantiate<GameObject>(this._itemIconPrefab, this._itemIconParent).GetComponent<ItemIcon>();
					itemIcon.Initialize(item.item_code, 128f, item.num, item.dropKind == 2, item.dropKind == 3);
					itemIcon.gameObject.AddComponent<Jalriren.UI.MyButton>().onClick.AddListener(delegate
					{
						Jalriren.Core.SoundManager.Instance.PlaySharedSE(Sound.SharedSEContainer.KIND.DECIDE);
						this.OnClickItemIcon(item.item_code);
					});
				}
				else
				{
					DropItemIcon dropItemIcon = UnityEngine.Object.Instantiate<GameObject>(this._dropItemIconPrefab, this._itemIconParent).GetComponent<DropItemIcon>();
					dropItemIcon.Initialize(item.item_code, item.num, 0, 128f, unitSpecialDrop, weaponSpecialDrop);
					dropItemIcon.gameObject.AddComponent<Jalriren.UI.MyButton>().onClick.AddListener(delegate
					{
						Jalriren.Core.SoundManager.Instance.PlaySharedSE(Sound.SharedSEContainer.KIND.DECIDE);
						this.OnClickItemIcon(item.item_code);
					});
				}
			}
		}

		private IEnumerator RefreshPageOp(List<ItemVO> itemVOs)
		{
			// Passes false, so the object survives and onBeforeClose is not fired between pages.
			yield return CloseOperation(false);
			this.CreateItemList(this.showItemVOs);
			yield return OpenOperation();
			yield break;
		}

		private void CreateUnitList(List<UnitVO> unitVOs)
		{
			this._getItemLogoGO.SetActive(false);
			this._getUnitLogoGO.SetActive(true);
			// Fixed substring replacement on the label that was set in Initialize.
			this._text.text = this._text.text.Replace("アイテム", "ユニット");
			this._itemIconParent.DestroyAllChild(string.Empty);
			foreach (UnitVO unit in unitVOs)
			{
				UnitIcon unitIcon = UnityEngine.Object.Instantiate<GameObject>(Jalriren.Core.App.prefabs.unitIcon, this._itemIconParent).GetComponent<UnitIcon>();

				unitIcon.gameObject.AddComponent<Jalriren.UI.MyButton>().onClick.AddListener(delegate
				{
					Jalriren.Core.SoundManager.Instance.PlaySharedSE(Sound.SharedSEContainer.KIND.DECIDE);
					this.OnClickUnitIcon(unit);
				});
				unitIcon.Initialize(unit, 0, -1, -1, false);
			}
		}

		private IEnumerator RefreshPageOp(List<UnitVO> unitVOs)
		{
			yield return CloseOperation(false);
			this.CreateUnitList(unitVOs);
			yield return OpenOperation();
			yield break;
		}

		/// <summary>
		/// Moves the page forward first. An empty page means the items are done, so it shows the
		/// units if they are still pending and otherwise closes.
		/// </summary>
		public void OnClick()
		{
			this._page++;
			List<ItemVO> list = this.showItemVOs;
			if (list.Count == 0)
			{
				if (this._unitVOs != null)
				{
					base.StartCoroutine(this.RefreshPageOp(this._unitVOs));
					// Cleared so the click after the unit page goes to the close branch.
					this._unitVOs = null;
				}
				else
				{
					if (this._currentCoroutine != null)
					{
						// Stops auto-advance so it cannot call OnClick again while the dialog is
						// closing.
						base.StopCoroutine(this._currentCoroutine);
						this._currentCoroutine = null;
					}
					base.Close();
				}
			}
			else
			{
				base.StartCoroutine(this.RefreshPageOp(list));
			}
		}

		public void OnClickItemIcon(string itemCode)
		{
			if (this._currentCoroutine != null)
			{
				base.StopCoroutine(this._currentCoroutine);
				this._currentCoroutine = null;
			}
			DialogManager.OpenItemDetailDialog(itemCode);
		}

		public void OnClickUnitIcon(UnitVO unit)
		{
			if (this._currentCoroutine != null)
			{
				base.StopCoroutine(this._currentCoroutine);
				this._currentCoroutine = null;
			}
			Jalriren.SceneController.UnitInfoDialog component = UnityEngine.Object.Instantiate<GameObject>(DialogManager.unitInfoDialogPrefab).GetComponent<Jalriren.SceneController.UnitInfoDialog>();
			component.Initialize(unit, false);
			DialogManager.Open(component, true, false);
		}

		private IEnumerator AutoClick()
		{
			// Scaled time, unlike the animations, so auto-advance pauses while Time.timeScale is
			// zero.
			yield return new WaitForSeconds(0.8f);
			this.OnClick();
			// Schedules itself again and replaces the handle, so StopCoroutine always targets the
			// run that is live.
			this._currentCoroutine = base.StartCoroutine("AutoClick");
			yield break;
		}

		/// <summary>
		/// Unlike the base version, it does not check for Opened, so paging or a final close can
		/// begin before the open animation ends.
		/// </summary>
		protected override IEnumerator CloseOperation(bool destroy)
		{
			this.mode = DialogBase.Mode.Closing;
			if (string.IsNullOrEmpty(this.OutAnimName))
			{
				this.animator.SetFloat("Speed", -1f);
				this.animator.Play(Animator.StringToHash(this.InAnimName), 0, 1f);
			}
			else
			{
				this.animator.Play(Animator.StringToHash(this.OutAnimName), 0, 0f);
			}
			if (base.onBeforeClose != null)
			{
				if (destroy)
				{
					base.onBeforeClose();
				}
			}
			yield return new WaitForSecondsRealtime(this.animator.GetCurrentAnimatorStateInfo(0).length);
			this.mode = DialogBase.Mode.Closed;
			yield return null;
			if (destroy)
			{
				this.Dispose();
			}
			yield break;
		}
	}
}
