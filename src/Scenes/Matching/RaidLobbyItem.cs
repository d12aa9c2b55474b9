/*
 * Shows one player's slot in a raid lobby: SetData fills the slot from a RaidPlayerVO, ChangeData
 * later refreshes it only when the incoming player's id equals the stored raidPlayerId, and Clear
 * returns it to the empty waiting state. Each fill writes four unit infos, passing null for
 * positions past the party's size, and redraws the total power from those infos. The wait and
 * ready balloons, the join and wait animators and the NPC button are toggled so that a filled slot
 * and an empty one look opposite.
 */
using Scenes.Shared;
using Scenes.Shared.UnitList;
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

namespace Scenes.Matching
{
	public class RaidLobbyItem : MonoBehaviour
	{
		[SerializeField]
		private GameObject _unitsParent;
		[SerializeField]
		private Animator _partyWaitAnimator;
		[SerializeField]
		private Animator _partyJoinAnimator;
		[SerializeField]
		private Text _playerNameText;
		[SerializeField]
		private ProfileFaceIconCreator _profileFaceIconCreator;
		[SerializeField]
		private ImageNum _playerPowImageNum;
		[SerializeField]
		private GameObject _waitBalloon;
		[SerializeField]
		private GameObject _okBalloon;
		[SerializeField]
		private ParticleSystem _particle;
		[SerializeField]
		private GameObject _npcButton;
		/// <summary>
		/// Set by SetData and compared by ChangeData to decide whether an update belongs to this
		/// slot; Clear leaves it unchanged.
		/// </summary>
		public int raidPlayerId = 0;
		
		public RaidPlayerVO raidPlayer { get; private set; }
		
		[SerializeField]
		private List<RaidLobbyUnitInfo> _raidLobbyUnitInfoList = new List<RaidLobbyUnitInfo>();
		
		/// <summary>
		/// Sums unitPower across all unit infos and is recomputed on each read, so it reflects the
		/// latest SetData or ChangeData.
		/// </summary>
		public int unitSumPower
		{
			get { return _raidLobbyUnitInfoList.Sum(a => a.unitPower); }
		}

		public bool containSpecialUnit
		{
			get { return _raidLobbyUnitInfoList.Count(a => a.isSpecial) != 0; }
		}
		
		public bool containSpecialWeapon
		{
			get { return _raidLobbyUnitInfoList.Count(a => a.isEquipSpecialWeapon) != 0; }
		}
		
		public void SetData(RaidPlayerVO a_raidPlayer, bool isSpecial)
		{
			raidPlayer = a_raidPlayer;

			// Only when the units are hidden, as after Clear, is the wait animator swapped for the
			// join animator and the units revealed.
			if (!_unitsParent.activeSelf)
			{
				_partyJoinAnimator.gameObject.SetActive(true);
				_partyWaitAnimator.gameObject.SetActive(false);
				_unitsParent.SetActive(true);
			}
			
			if (a_raidPlayer.ready)
			{
				_okBalloon.SetActive(true);
			} 
			else 
			{
				_waitBalloon.SetActive(true);
			}
			var units = raidPlayer.partyUnitVOs;
			// Assumes at least four unit infos; for example, a party of two gives units 0 and 1 to
			// the first two infos and null to infos 2 and 3.
			for (var i = 0; i < 4; i++)
			{
				_raidLobbyUnitInfoList[i].SetMetaData(isSpecial && !raidPlayer.ghost);
				_raidLobbyUnitInfoList[i].SetData(i < units.Count ? units[i] : null);
			}
			
			_playerNameText.text = raidPlayer.playerVO.name;
			_profileFaceIconCreator.Create(raidPlayer.playerVO);
			
			_playerPowImageNum.CreateNum(unitSumPower);
			
			raidPlayerId = a_raidPlayer.playerVO.id;

			// Ghost players always show the ready balloon, overriding the ready check above.
			if(raidPlayer.ghost)
			{
				_waitBalloon.SetActive(false);
				_okBalloon.SetActive(true);
			}
			_npcButton.SetActive(false);
		}
		
		public void ChangeData(RaidPlayerVO a_raidPlayer)
		{
			// Updates for other players are ignored; a match always switches to the ready balloon
			// and plays the particle.
			if(raidPlayerId == a_raidPlayer.playerVO.id)
			{
				raidPlayer = a_raidPlayer;
				
				var units = raidPlayer.partyUnitVOs;
				for (var i = 0; i < 4; i++)
				{
					_raidLobbyUnitInfoList[i].SetData(i < units.Count ? units[i] : null);
				}
				
				_playerPowImageNum.CreateNum(unitSumPower);
				
				_waitBalloon.SetActive(false);
				_okBalloon.SetActive(true);
				_particle.Play();
			}
			
		}
		
		public void Clear()
		{
			raidPlayer = null;
			_partyJoinAnimator.gameObject.SetActive(false);
			_partyWaitAnimator.gameObject.SetActive(true);
			_unitsParent.SetActive(false);
			_waitBalloon.SetActive(false);
			_okBalloon.SetActive(false);
			_npcButton.SetActive(true);
		}
			
		public void ChangeFilter()
		{
			foreach(var unit in _raidLobbyUnitInfoList)
			{
				unit.ChangeFilter();
			}
		}
	}
}
