/*
 * A scene singleton. It holds the dialog and modal prefabs behind static getters, and its
 * transform is the parent of every open dialog and backdrop. Open builds a DialogModal sized from
 * the dialog's first child and routes backdrop clicks to the dialog's onClickModal. It appends the
 * modal's destruction to onBeforeClose, then reparents and opens the dialog. OpenMultiple chains
 * dialogs so that closing one opens the next. Since open dialogs and modals are children, the
 * child count serves as the test for whether any dialog is open.
 */
using Jalriren.VO;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.SceneController
{
	public class DialogManager : MonoBehaviour
	{
		/// <summary>
		/// Filled on demand by FindObjectOfType. Unity's overloaded null check makes a destroyed
		/// instance compare as null, so it is looked up again.
		/// </summary>
		private static DialogManager _instance;

		[SerializeField]
		private GameObject _confirmDialogPrefab;

		[SerializeField]
		private GameObject _yesNoDialogPrefab;

		[SerializeField]
		private GameObject _apHealDialogPrefab;

		[SerializeField]
		private GameObject _getItemDialogPrefab;

		[SerializeField]
		private GameObject _playerRankUpDialogPrefab;

		[SerializeField]
		private GameObject _tutorialListDialogPrefab;

		[SerializeField]
		private GameObject _unitInfoDialogPrefab;

		[SerializeField]
		private GameObject _itemInfoDialogPrefab;

		[SerializeField]
		private GameObject _enemyInfoDialogPrefab;

		[SerializeField]
		private GameObject _partyCostExpandDialogPrefab;

		[SerializeField]
		private GameObject _navigationMessageDialogPrefab;

		[SerializeField]
		private GameObject _unlockQuestDialogPrefab;

		[SerializeField]
		private GameObject _modalPrefab;

		[SerializeField]
		private GameObject _presetListDialogPrefab;

		[SerializeField]
		private GameObject _clanPtGotDialogPrefab;

		public static DialogManager instance
		{
			get
			{
				if (DialogManager._instance == null)
				{
					DialogManager._instance = UnityEngine.Object.FindObjectOfType<DialogManager>();
				}
				return DialogManager._instance;
			}
		}

		public static GameObject confirmDialogPrefab
		{
			get
			{
				return DialogManager.instance._confirmDialogPrefab;
			}
		}

		public static GameObject yesNoDialogPrefab
		{
			get
			{
				return DialogManager.instance._yesNoDialogPrefab;
			}
		}

		public static GameObject apHeadDialogPrefab
		{
			get
			{
				return DialogManager.instance._apHealDialogPrefab;
			}
		}

		public static GameObject getItemDialogPrefab
		{
			get
			{
				return DialogManager.instance._getItemDialogPrefab;
			}
		}

		public static GameObject playerRankUpDialogPrefab
		{
			get
			{
				return DialogManager.instance._playerRankUpDialogPrefab;
			}
		}

		public static GameObject tutorialListDialogPrefab
		{
			get
			{
				return DialogManager.instance._tutorialListDialogPrefab;
			}
		}

		public static GameObject unitInfoDialogPrefab
		{
			get
			{
				return DialogManager.instance._unitInfoDialogPrefab;
			}
		}

		public static GameObject itemInfoDialogPrefab
		{
			get
			{
				return DialogManager.instance._itemInfoDialogPrefab;
			}
		}

		public static GameObject enemyInfoDialogPrefab
		{
			get
			{
				return DialogManager.instance._enemyInfoDialogPrefab;
			}
		}

		public static GameObject partyCostExpandDialogPrefab
		{
			get
			{
				return DialogManager.instance._partyCostExpandDialogPrefab;
			}
		}

		public static GameObject navigationMessageDialogPrefab
		{
			get
			{
				return DialogManager.instance._navigationMessageDialogPrefab;
			}
		}

		public static GameObject unlockQuestDialogPrefab
		{
			get
			{
				return DialogManager.instance._unlockQuestDialogPrefab;
			}
		}

		public static GameObject modalPrefab
		{
			get
			{
				return DialogManager.instance._modalPrefab;
			}
		}

		public static GameObject presetListDialogPrefab
		{
			get
			{
				return DialogManager.instance._presetListDialogPrefab;
			}
		}

		public static GameObject clanPtGotDialogPrefab
		{
			get
			{
				return DialogManager.instance._clanPtGotDialogPrefab;
			}
		}

		public static void Open(DialogBase dialog, bool createModal = true, bool cannotCloseByModal = false)
		{
			// The first child must be a RectTransform, because its sizeDelta sets the gap the
			// modal leaves for the dialog.
			Transform child = dialog.transform.GetChild(0);
			if (child != null)
			{
				if (createModal)
				{
					// With cannotCloseByModal set, a no-op action is used, so backdrop clicks are
					// still caught but do nothing.
					Action onClickModal = (!cannotCloseByModal) ? dialog.onClickModal : new Action(delegate
					{
					});
					Vector2 sizeDelta = (child as RectTransform).sizeDelta;
					DialogModal modal = DialogModal.Build(sizeDelta, onClickModal, dialog.modalAlpha);
					// Delegate.Combine appends to handlers already set. Dialogs that assign
					// onBeforeClose with = in their own setup must do that before Open, or the
					// modal cleanup is lost.
					dialog.onBeforeClose = (Action)Delegate.Combine(dialog.onBeforeClose, new Action(delegate
					{
						UnityEngine.Object.Destroy(modal.gameObject);
					}));
					// The modal is parented before the dialog, so the dialog becomes the later
					// sibling and draws above it.
					modal.transform.SetParent(DialogManager.instance.transform, false);
				}
			}
			dialog.transform.SetParent(DialogManager.instance.transform, false);
			dialog.Open();
		}

		public static void OpenMultiple(System.Collections.Generic.List<DialogBase> dialogs, bool createModal = true)
		{
			if (dialogs.Count > 0)
			{
				for (int i = 0; i < dialogs.Count; i++)
				{
					if (i < dialogs.Count - 1)
					{
						// Copies the index so each closure keeps its own value. A lambda that
						// captured the for variable would see its final value.
						int temp = i + 1;
						dialogs[i].onBeforeClose = (Action)Delegate.Combine(dialogs[i].onBeforeClose, new Action(delegate
						{
							// Example: for [A, B, C], only A opens now; closing A opens B and
							// closing B opens C, each with a modal that can close it.
							DialogManager.Open(dialogs[temp], createModal, false);
						}));
					}
				}
				DialogManager.Open(dialogs[0], createModal, false);
			}
		}

		public static void OpenItemDetailDialog(string itemCode)
		{
			ItemInfoDialog component = UnityEngine.Object.Instantiate<GameObject>(DialogManager.itemInfoDialogPrefab).GetComponent<ItemInfoDialog>();
			component.Initialize(itemCode);
			DialogManager.Open(component, true, false);
		}

		public static bool isOpenAnyDialog
		{
			get
			{
				// Modals count as children too, so a leftover modal also makes this true.
				return DialogManager.instance.transform.childCount > 0;
			}
		}

		public static void DestroyChildObjects()
		{
			DialogManager.instance.transform.DestroyAllChild(string.Empty);
		}

		/// <summary>
		/// Hides or shows every dialog and modal without destroying them or changing their modes.
		/// </summary>
		public static void SetChildObjectsActive(bool active)
		{
			foreach (Transform transform in DialogManager.instance.transform)
			{
				transform.gameObject.SetActive(active);
			}
		}

		public DialogModal currentActiveModal
		{
			get
			{
				// Includes inactive objects and returns the first one in hierarchy order, which is
				// the sibling parented earliest, not the topmost.
				DialogModal[] componentsInChildren = base.transform.GetComponentsInChildren<DialogModal>(true);
				if (componentsInChildren.Length == 0)
				{
					return null;
				}
				return componentsInChildren[0];
			}
		}
	}
}
