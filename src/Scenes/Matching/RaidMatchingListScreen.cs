/*
 * Lists open raid rooms from App.core.currentMatchingList and takes the player into one. Rooms are
 * filtered by target quest, by clan and by a persisted All/Normal/Clan toggle. Initialize restores
 * the filter, builds the list, and hooks two fayeProxy callbacks that rebuild the list on server
 * events; Dispose unhooks them. Joining runs from a row or a secret-word search, through
 * RaidTicketDialog and PartyEditScreen, to matchingProxy.Join and finally RaidLobbyScreen.
 * IsTargetRaid reads _filterType on every rebuild, so the field must be set before each build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scenes.Shared.UnitList;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.Sound;
using Jalriren.VO;
using UnityEngine;
using Jalriren.SceneController;
using UnityEngine.UI;

namespace Scenes.Matching
{
	public class RaidMatchingListScreen : ScreenBase {

		[SerializeField] private RaidMatchingListScrollView _scrollView;
		[SerializeField] private GameObject _partyEditScreenPrefab;
		[SerializeField] private GameObject _secretWordDialogPrefab;
		[SerializeField] private GameObject _raidLobbyScreenPrefab;
		[SerializeField] private GameObject _raidTicketDialogPrefab;
		[SerializeField] private Text _questNameTitle;
		[SerializeField] private GameObject _questNameTitleGO;
		[SerializeField] private Transform _filterToggleParent;

		/// <summary>
		/// The saved raid_group int and each toggle's child index are both cast to this enum, so
		/// its order must match both of them.
		/// </summary>
		private enum RaidFilterType
		{
			All,
			Normal,
			Clan
		}

		/// <summary>
		/// Empty means no quest restriction.
		/// </summary>
		private string _targetQuestCode = string.Empty;
		RaidFilterType _filterType;

		public void Initialize( string targetQuestCode ) {
			_targetQuestCode = targetQuestCode;

			FilterInit();

			// Both server events rebuild the whole list with the current filter instead of
			// patching single rows.
			App.proxy.fayeProxy.onRoomCountChange = ( ) => {
				_scrollView.Init( CreateRaidMatchingListItemDataList( _filterType ) );
			};

			App.proxy.fayeProxy.onUpdateMember = ( ) => {
				_scrollView.Init( CreateRaidMatchingListItemDataList( _filterType ) );
			};

			var isTargetedRaid = !string.IsNullOrEmpty( targetQuestCode );
			_questNameTitleGO.SetActive( isTargetedRaid );

			_questNameTitle.text = !isTargetedRaid ? string.Empty : MasterVO.Instance.QuestMasterDic[ _targetQuestCode ].name;
		}

		void FilterInit() {
			var i = 0;
			// The saved filter is restored before the first build, so the initial list already
			// uses it.
			_filterType = ( RaidFilterType ) SavableSingleton<FilterStatus>.Instance.raid_group;
			_scrollView.Init( CreateRaidMatchingListItemDataList( _filterType ) );

			foreach( Transform child in _filterToggleParent ) {
				// Each iteration captures its own copy, so every listener keeps its own filter
				// type: child 0 is All, child 1 is Normal, child 2 is Clan.
				var type = ( RaidFilterType ) i;
				var toggle = child.GetComponent<Toggle>();
				toggle.isOn = _filterType==type;

				toggle.onValueChanged.AddListener( delegate( bool isOn ) {
					// The listener fires for both on and off changes; only the toggle turning on
					// rebuilds the list, but every change plays the select sound.
					if( isOn ) {
						UpdateRaidList( type );
						}
					SoundManager.Instance.PlaySharedSE( SharedSEContainer.KIND.SELECT );
				} );
				i++;
			}
		}

		void UpdateRaidList( RaidFilterType type ) {
			_filterType = type;
			SavableSingleton<FilterStatus>.Instance.raid_group = ( int )type;
			SavableSingleton<FilterStatus>.Instance.Save();

			_scrollView.Init( CreateRaidMatchingListItemDataList( type ) );
		}

		private List<RaidMatchingListItemData> CreateRaidMatchingListItemDataList( RaidFilterType type ) {
			var vos = new List<RaidMatchingListItemData>();
			using( var it = App.core.currentMatchingList.GetEnumerator() ) {
				while( it.MoveNext() ) {
					var matching = it.Current;
					if( !IsTargetRaid( matching ) )
						continue;

					var raidMatchingListItemData = new RaidMatchingListItemData();
					raidMatchingListItemData.matchingVO = matching;
					raidMatchingListItemData.onClick = () => OpenPartyEditScreen( matching );
					// Expiry is the receive time plus left_sec; a room received at 12:00:00 with
					// left_sec 90 expires at 12:01:30.
					raidMatchingListItemData.reftDate = matching.receiveDate.AddSeconds( matching.left_sec );
					vos.Add( raidMatchingListItemData );
				}
			}
			return vos;
		}

		bool IsTargetRaid( MatchingVO matching ) {
			// With a target quest set, rooms whose raid_code string is not among that quest's
			// target codes are skipped.
			if( !string.IsNullOrEmpty( _targetQuestCode ) && !MasterVO.Instance.QuestMasterDic[_targetQuestCode].target_codes.Contains( matching.raid_code.ToString() ) ) {
				return false;
			}

			// あいことばでクランバトルに入ったが戻るとプレイヤーのクランが変わっている場合に戻れない
			if( !string.IsNullOrEmpty( matching.clan_code ) && App.core.playerVO.clan_code!=matching.clan_code ) {
				return false;
			}

			// クランレイド絞込み
			if( _filterType==RaidFilterType.Clan ) {
				if( !App.core.playerVO.belongToClan || string.IsNullOrEmpty( matching.clan_code ) ) {
					return false;
				}
				} else if( _filterType==RaidFilterType.Normal ) {
				if( !string.IsNullOrEmpty( matching.clan_code ) ) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// あいことばボタン
		/// </summary>
		public void OnClickSecretWordButton() {
			var dialog = Instantiate( _secretWordDialogPrefab ).GetComponent<InputSecretWordDialog>();
			dialog.Initialize( delegate( string secretWord ) {
				App.proxy.matchingProxy.SearchSecretRoom( secretWord, ( matching ) => {

					// クランバトルで入室する場合はクランに所属している場合で、かつ入ろうとしているクランルームと
					// プレイヤーのクランが同じ場合存在する。
					if( !CanEnterMatching( matching ) ) {
						ShortMessage.Show( "部屋が見つかりませんでした" );
						return;
					}

					dialog.Close();
					OpenPartyEditScreen( matching );
				}, delegate( WWW error ) {
					ShortMessage.Show( "部屋が見つかりませんでした" );
				} );
			}, false );
			DialogManager.Open( dialog );
		}

		private bool CanEnterMatching( MatchingVO matching ) {
			var playerClanCode = App.core.playerVO.clan_code;
			var playerHasClan = !string.IsNullOrEmpty( playerClanCode );
			var intoMatchingHasClan = !string.IsNullOrEmpty( matching.clan_code );
			// Rejects a clan room when the player has no clan or belongs to a different one; a
			// room without a clan code always passes.
			if( ( !playerHasClan && intoMatchingHasClan!=false ) || ( playerHasClan && intoMatchingHasClan!=false && matching.clan_code!=playerClanCode ) ) {
				return false;
			}
			return true;
		}


		private void OpenPartyEditScreen( MatchingVO matching ) {
			var dialog = Instantiate( _raidTicketDialogPrefab ).GetComponent<RaidTicketDialog>();
			var raidMaster = MasterVO.Instance.RaidMasterDic[matching.raid_code];

			dialog.Initialize( raidMaster, delegate {
				var screen = Instantiate( _partyEditScreenPrefab ).GetComponent<PartyEditScreen>();

				// Compares the first target code as a string here, while the list cell parses it
				// to an int.
				var questMaster = MasterVO.Instance.quest_masters.Find( a => a.target_kind==( int )QuestMasterVO.TARGET_KIND.RAID && a.target_codes[0]==matching.raid_code.ToString() );

				// When the party is decided, its units and support units are used to join this
				// room.
				screen.Initialize( questMaster.code, -1, 1, ( unitIds, supportUnitIds ) => GoExpeditionAction( questMaster.code, matching.id, unitIds, supportUnitIds ) );
				screen.SetDecideButtonText( "参加" );
				ScreenManager.Open( screen );
			} );
			DialogManager.Open( dialog );
		}

		private void GoExpeditionAction( string questCode, int roomID, List<int> unitIds, List<int> supportUnitIds ) {
			App.proxy.matchingProxy.Join( roomID, unitIds, supportUnitIds, ( matchingVO ) => {
				// Runs the same return handler as the back button before opening the lobby.
				onReturnClick();
				var lobby = Instantiate( _raidLobbyScreenPrefab ).GetComponent<RaidLobbyScreen>();
				lobby.Initialize( questCode );
				ScreenManager.Open( lobby );
			}, null );
		}

		/// 「クリア」をおした時
		public void OnClickClearButton() {
			// Empties the shared list, rebuilds the now-empty view, then calls
			// UpdateExistenceMatchingList on the core.
			App.core.currentMatchingList.Clear();
			_scrollView.Init( CreateRaidMatchingListItemDataList( _filterType ) );
			App.core.UpdateExistenceMatchingList();
			ShortMessage.Show( "参加要請のリストをリセットしました" );
		}

		public void OnReturnClick() {
			onReturnClick();
		}

		protected override void Dispose() {
			base.Dispose();
			// Unhooks both callbacks so later server events no longer rebuild this screen's scroll
			// view.
			App.proxy.fayeProxy.onUpdateMember = null;
			App.proxy.fayeProxy.onRoomCountChange = null;
		}
	}
}
