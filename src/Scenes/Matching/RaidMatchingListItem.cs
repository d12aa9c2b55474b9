/*
 * Renders one open raid room as a reusable table cell and counts down its recruitment time each
 * frame. UpdateContent binds a RaidMatchingListItemData and fills every widget from its MatchingVO
 * and the quest master: name, enemy icon, barrier attribute, owner, clan banner, comment, weapon
 * counts and entrant icons. Update then compares reftDate with App.Now. When the time has passed,
 * the cell shows "00:00" and the closed icon, and removes the room once from
 * App.core.currentMatchingList. A click is passed to the data's onClick only while the closed icon
 * is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scenes.Shared;
using Scenes.Shared.Icon;
using Scenes.Shared.UnitList;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;

namespace Scenes.Matching
{
	/// <summary>
	/// A cell can be rebound to other data as the table scrolls, so UpdateContent sets every widget
	/// on each call rather than only those that differ from the defaults.
	/// </summary>
	public class RaidMatchingListItem : TableViewCell<RaidMatchingListItemData> {

		[SerializeField] private Text _questNameText;
		[SerializeField] private AttrIcon _barrierAttrIcon;
		[SerializeField] private RawImage _enemyIconRawImage;
		[SerializeField] private GameObject _targetGO;
		[SerializeField] private ForceIcon _ownerForceIcon;
		[SerializeField] private Text _ownerNameText;
		[SerializeField] private Text _recommendedRankText;
		[SerializeField] private Text _remainingTimeText;
		[SerializeField] private ClanInfo _claninfo;
		[SerializeField] private GameObject _commentBalloon;
		[SerializeField] private Text _commentText;
		[SerializeField] private List<GameObject> _entrantIconList;
		[SerializeField] private GameObject _recruitEndIconGO;

		[SerializeField] private CanvasGroup _swordCanvasGroup;
		[SerializeField] private Text _swordNumText;

		[SerializeField] private CanvasGroup _twinSwordCanvasGroup;
		[SerializeField] private Text _twinSwordNumText;

		[SerializeField] private CanvasGroup _largeSwordCanvasGroup;
		[SerializeField] private Text _largeSwordNumText;

		[SerializeField] private CanvasGroup _spearCanvasGroup;
		[SerializeField] private Text _spearNumText;

		[SerializeField] private CanvasGroup _hummerCanvasGroup;
		[SerializeField] private Text _hummerNumText;

		[SerializeField] private CanvasGroup _scytheCanvasGroup;
		[SerializeField] private Text _scytheNumText;

		[SerializeField] private CanvasGroup _bowgunCanvasGroup;
		[SerializeField] private Text _bowgunNumText;

		[SerializeField] private CanvasGroup _fistCanvasGroup;
		[SerializeField] private Text _fistNumText;

		[SerializeField] private CanvasGroup _bookCanvasGroup;
		[SerializeField] private Text _bookNumText;

		[SerializeField] private CanvasGroup _jewelCanvasGroup;
		[SerializeField] private Text _jewelNumText;

		[SerializeField] private CanvasGroup _staffCanvasGroup;
		[SerializeField] private Text _staffNumText;

		[SerializeField] private CanvasGroup _spiritCanvasGroup;
		[SerializeField] private Text _spiritNumText;

		[SerializeField] private CanvasGroup _shieldCanvasGroup;
		[SerializeField] private Text _shieldNumText;

		/// <summary>
		/// Groups whose unit count is zero are dimmed to this alpha instead of being hidden.
		/// </summary>
		private const float NON_ROLE_ALPHA = 0.3f;

		/// <summary>
		/// Data last bound to this cell; the async icon callback compares against it, and Update
		/// reads it every frame.
		/// </summary>
		private RaidMatchingListItemData _listItemData;

		public override void UpdateContent( RaidMatchingListItemData listItemData ) {
			_listItemData = listItemData;

			// Finds the raid quest whose first target code, parsed as an int, equals the room's
			// raid_code; it supplies the name, the bounty check and the recommended rank.
			var quest_master = MasterVO.Instance.quest_masters.Find( a => a.target_kind==(int)QuestMasterVO.TARGET_KIND.RAID && int.Parse( a.target_codes[0] )==listItemData.matchingVO.raid_code );
			_questNameText.text = quest_master.name;
			// The marker appears when any enemy of the quest is a raid bounty target for the
			// player.
			_targetGO.SetActive( quest_master.enemyUnitMasters.Exists( a => App.core.playerVO.IsBountyTargetEnemy( a, BountyMasterVO.CATEGORY.RAID ) ) );

			SceneLoader.Instance.LoadAssetBundleAsync( listItemData.matchingVO.enemyUnitMasterVO.icon_path, delegate( UnityEngine.Object icon ) {
				// The bundle loads asynchronously; if the cell was rebound to another room in the
				// meantime, the late icon is dropped so it cannot overwrite the newer room's icon.
				if( _listItemData!=listItemData ) {
					return;
				}
				_enemyIconRawImage.texture = ( Texture ) icon;
				_enemyIconRawImage.color = Color.white;
			} );

			if( listItemData.matchingVO.enemyUnitMasterVO.attribute_barrier_kind!=(int)GameInfoVO.ATTR.NON ) {
				_barrierAttrIcon.transform.parent.gameObject.SetActive( true );
				_barrierAttrIcon.Set( ( GameInfoVO.ATTR ) listItemData.matchingVO.enemyUnitMasterVO.attribute_barrier_kind );
				} else {
				// The branch above re-activates this parent for later rooms bound to the same cell.
				_barrierAttrIcon.transform.parent.gameObject.SetActive( false );
			}
			_ownerNameText.text = listItemData.matchingVO.owner_name;
			_ownerForceIcon.SetIcon( listItemData.matchingVO.owner_group );
			_recommendedRankText.text = quest_master.recommended_rank.ToString();
			// クランのバナーを表示
			_claninfo.Set( listItemData.matchingVO.clan_code );
			// Set runs even for an empty clan code; only the banner's visibility depends on the
			// code.
			_claninfo.gameObject.SetActive( !string.IsNullOrEmpty( listItemData.matchingVO.clan_code ) );

			// コメント
			_commentText.text = listItemData.matchingVO.comment;
			_commentBalloon.SetActive( !string.IsNullOrEmpty( listItemData.matchingVO.comment ) );

			SetWeaponIcon();

			// Activates the first member_count icons; for example, member_count 2 with four icons
			// shows icons 0 and 1 and hides icons 2 and 3.
			for( int i = 0; i<_entrantIconList.Count; i++ ) {
				_entrantIconList[i].SetActive( listItemData.matchingVO.member_count>i );
			}
		}

		/// <summary>
		/// Each of the thirteen unit kinds sets its group alpha to 1 when its count is non-zero, or
		/// to NON_ROLE_ALPHA when it is zero, and writes the count, so a zero shows as a dimmed
		/// "0".
		/// </summary>
		private void SetWeaponIcon() {
			var num = _listItemData.matchingVO.unit_kind_counts.sword;
			_swordCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_swordNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.dagger;
			_twinSwordCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_twinSwordNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.great_sword;
			_largeSwordCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_largeSwordNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.spear;
			_spearCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_spearNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.hammer;
			_hummerCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_hummerNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.sickle;
			_scytheCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_scytheNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.bow;
			_bowgunCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_bowgunNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.knuckle;
			_fistCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_fistNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.book;
			_bookCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_bookNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.orb;
			_jewelCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_jewelNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.stick;
			_staffCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_staffNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.spirit;
			_spiritCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_spiritNumText.text = num.ToString();

			num = _listItemData.matchingVO.unit_kind_counts.shield;
			_shieldCanvasGroup.alpha = num!=0 ? 1.0f : NON_ROLE_ALPHA;
			_shieldNumText.text = num.ToString();
		}

		private void Update() {
			if( _listItemData!=null ) {
				// Floors the seconds left; 125.7 gives 125, which prints as "02:05" because 125/60
				// is 2 and 125%60 is 5, each padded with D2.
				var remainingSeconds = Mathf.FloorToInt( ( float ) ( _listItemData.reftDate - App.Now ).TotalSeconds );
				if( remainingSeconds>0 ) {
					// A room with three or more members shows as closed, which also makes OnClick
					// ignore taps.
					_recruitEndIconGO.SetActive( _listItemData.matchingVO.member_count>=3 );
					_remainingTimeText.text = ( remainingSeconds/60 ).ToString( "D2" )+":"+( remainingSeconds%60 ).ToString( "D2" );
					} else {
					// After expiry this branch runs every frame, so OnDisableMatching is called
					// again each frame.
					OnDisableMatching( _listItemData.matchingVO.id );
				}
			}

		}

		private void OnDisableMatching( int matchingID ) {
			_recruitEndIconGO.SetActive( true );
			_remainingTimeText.text = "00:00";
			// The isRemoved flag is stored on the data, not the cell, so the room is taken out of
			// the shared list only once, even across cell reuse. The display is still reset on
			// every call.
			if( !_listItemData.isRemoved ) {
				_listItemData.isRemoved = true;
				// Looks the room up by id because it may already be gone from the list, for
				// example after the screen's clear button emptied it.
				var currentMatching = App.core.currentMatchingList.FirstOrDefault( a => a.id==matchingID );
				if( currentMatching!=null ) {
					App.core.currentMatchingList.Remove( currentMatching );
					}
				}
		}

		public void OnClick() {
			// Taps do nothing while the closed icon is active, that is, when the room is full or
			// its time has run out.
			if( !_recruitEndIconGO.activeSelf ) {
				_listItemData.onClick();
				}
		}
	}

	/// <summary>
	/// Per-row data built by the list screen; reftDate holds the absolute expiry time, and onClick
	/// opens the join flow for this room.
	/// </summary>
	public class RaidMatchingListItemData {
		public MatchingVO matchingVO;
		public DateTime reftDate;
		public Action onClick;
		public bool isRemoved;
	}
}
