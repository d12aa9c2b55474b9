/*
 * Lets the player pick faction groups for automatic deployment and returns them through a
 * callback. Initialize stores the callback, the allowed codes and the tutorial flag. A null list
 * counts as empty, meaning no restriction. It then wires four group items to codes 4, 2, 3 and 1.
 * In tutorial mode, group clicks and backdrop clicks only show a hint, so the auto-deploy button
 * is the only way out. OnClickAutoDeployButton collects the checked groups, falls back to the
 * allowed list when none are checked, calls back and closes.
 */
using Jalriren.SceneController;
using Jalriren.VO;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.UnitList
{
	public class AutoDeployDialog : DialogBase
	{
		[SerializeField]
		private AutoDeployGroupItem _satGroup;

		[SerializeField]
		private AutoDeployGroupItem _belGroup;

		[SerializeField]
		private AutoDeployGroupItem _azaGroup;

		[SerializeField]
		private AutoDeployGroupItem _samGroup;

		[SerializeField]
		private GameObject _warningTextSupportUnit;

		[SerializeField]
		private GameObject _tutorialArrowGO;

		private Action<System.Collections.Generic.List<int>> _callback;

		private System.Collections.Generic.List<int> _groups;

		private bool _isTutorial;

		public override Action onClickModal
		{
			get
			{
				return new Action(delegate
				{
					if (this._isTutorial)
					{
						ShortMessage.Show("自動配備ボタンを押してください");
					}
					else
					{
						base.Close();
					}
				});
			}
		}

		public void Initialize(Action<System.Collections.Generic.List<int>> callback, System.Collections.Generic.List<int> groups, bool isTutorial = false, bool isEditBattleParty = true)
		{
			if (groups == null)
			{
				// An empty list means every group is allowed, both in these flags and in
				// OnClickGroup.
				groups = new System.Collections.Generic.List<int>();
			}
			this._callback = callback;
			this._groups = groups;
			this._isTutorial = isTutorial;
			this._tutorialArrowGO.SetActive(isTutorial);
			this._warningTextSupportUnit.SetActive(isEditBattleParty);
			this._satGroup.Initialize(delegate
			{
				this.OnClickGroup(4);
			}, !isTutorial && (groups.Count == 0 || groups.Contains(4)));
			this._belGroup.Initialize(delegate
			{
				this.OnClickGroup(2);
			}, !isTutorial && (groups.Count == 0 || groups.Contains(2)));
			this._azaGroup.Initialize(delegate
			{
				this.OnClickGroup(3);
			}, !isTutorial && (groups.Count == 0 || groups.Contains(3)));
			this._samGroup.Initialize(delegate
			{
				this.OnClickGroup(1);
			}, !isTutorial && (groups.Count == 0 || groups.Contains(1)));
		}

		public void OnClickGroup(int groupCode)
		{
			if (this._isTutorial)
			{
				ShortMessage.Show("自動配備ボタンを押してください");
				return;
			}
			// Example: with groups = [2, 3], clicking code 1 shows the restriction message using
			// groupLabelDic[1], and clicking 2 toggles that group.
			if (this._groups.Count != 0 && !this._groups.Contains(groupCode))
			{
				ShortMessage.Show(UnitMasterVO.groupLabelDic[groupCode] + "勢力は使用が制限されています");
				return;
			}
			// Codes map 1 to sam, 2 to bel, 3 to aza and 4 to sat; any other code does nothing.
			switch (groupCode)
			{
			case 1:
				this._samGroup.Set();
				break;
			case 2:
				this._belGroup.Set();
				break;
			case 3:
				this._azaGroup.Set();
				break;
			case 4:
				this._satGroup.Set();
				break;
			}
		}

		public void OnClickAutoDeployButton()
		{
			// The result order is always 4, 2, 3, 1, whatever order the groups were clicked in.
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
			if (this._satGroup.isSelected)
			{
				list.Add(4);
			}
			if (this._belGroup.isSelected)
			{
				list.Add(2);
			}
			if (this._azaGroup.isSelected)
			{
				list.Add(3);
			}
			if (this._samGroup.isSelected)
			{
				list.Add(1);
			}
			if (list.Count == 0)
			{
				// Passes the stored list itself, which may be empty when there was no restriction.
				list = this._groups;
			}
			// The callback must be non-null, and it runs before Close, so an exception in it
			// leaves the dialog open.
			this._callback(list);
			base.Close();
		}
	}
}
