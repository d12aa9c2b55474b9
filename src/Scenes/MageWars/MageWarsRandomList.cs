/*
 * Shows a fixed set of player panels for sample opponents. When a panel is tapped, it forwards
 * that panel's display id and group to the click action supplied at setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.MageWars
{
	public class MageWarsRandomList : MonoBehaviour
	{
		[SerializeField]
		private List<MageWarsPlayerInfo> _playerInfoList;

		[SerializeField]
		private Animator _animator;

		private Action<string, int> _onClick;

		public Animator animator
		{
			get
			{
				return _animator;
			}
		}

		public void Initialize(List<Jalriren.VO.RankingVO> otherPlayers, Action<string, int> onClick)
		{
			_onClick = onClick;
			// Panels beyond the number of players are hidden, and players beyond the number of
			// panels are not shown. With 5 panels and 3 players, panels 3 and 4 are hidden.
			for (int i = 0; i < _playerInfoList.Count; i++)
			{
				if (i < otherPlayers.Count)
				{
					_playerInfoList[i].gameObject.SetActive(true);
					_playerInfoList[i].Iniaitlize(otherPlayers[i]);
				}
				else
				{
					_playerInfoList[i].gameObject.SetActive(false);
				}
			}
		}

		public void OnClick(int index)
		{
			// index must be within the panel list; tapping a hidden panel only logs an error.
			if (_playerInfoList[index].gameObject.activeSelf)
			{
				_onClick(_playerInfoList[index].displayId, _playerInfoList[index].group);
			}
			else
			{
				Debug.LogError("有効な状態でないボタンがタップされました");
			}
		}
	}
}
