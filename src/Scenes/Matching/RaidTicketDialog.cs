/*
 * Confirms the item cost before the player creates or joins a raid room. Initialize picks the mode
 * from whether onClickDecide is null. If it is null, owner mode shows the larger window, the owner
 * cost, the secret-word field and a normal or clan recruit button. Otherwise join mode shows the
 * member cost and a decide button. Owners go through OnClickRecruit, which validates and saves the
 * secret word, and joiners go through OnClickDecide. _isCreatedParty lets either action fire at
 * most once per Initialize.
 */
using System;
using System.Linq;
using Scenes.Shared.Icon;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.VO;
using UnityEngine;
using Jalriren.SceneController;
using UnityEngine.UI;

namespace Scenes.Matching
{
	public class RaidTicketDialog : DialogBase {

        [SerializeField]
		private RectTransform _window;
        [SerializeField]
		private Text _requredItemText;
        [SerializeField]
		private ItemIconBase _itemIcon;
        [SerializeField]
		private Text _haveNum;
        [SerializeField]
		private Text _requireNum;
        [SerializeField]
		private InputField _inputField;
        [SerializeField]
		private GameObject _ownerDescriptionGO;
        [SerializeField]
		private Text _joinDescriptionText;
        [SerializeField]
		private GameObject _decideButtonGO;
        [SerializeField]
		private GameObject _normalRaidButtonGO;
        [SerializeField]
		private Button _clanRaidButton;

        private static readonly string JOIN_DESCRIPTION = "レイドに参加するには(itemname)を消費します。\nよろしいですか？\n（戦闘勝利時に消費されます）";

        private readonly Vector2 _ownerSize=new Vector2( 674, 508 );
		private readonly Vector2 _joinSize=new Vector2( 674, 347 );

		private Action _onClickDecide;
		private Action<Boolean, Boolean> _onClickRecruit;
		private bool _isCreatedParty=false;

		public void Initialize( RaidMasterVO raidMaster, Action onClickDecide = null, Action<bool, bool> onClickRecruit = null ) {
			_onClickDecide=onClickDecide;
			_onClickRecruit=onClickRecruit;
			_isCreatedParty=false;

			var isOpenClanRaid = false;
			// A clan raid counts as open only when a clan battle is available and an available
			// achievement with category 7 and kind 61 or 63 targets this raid's enemy.
			var clanMaster = MasterVO.Instance.clan_battle_masters.FirstOrDefault( a => a.IsAvailable() );
			if( clanMaster!=null ) {
				var achievementMaster = MasterVO.Instance.achievement_masters.Find( a => a.IsAvailable() && a.category==7 && ( a.kind==61||a.kind==63 ) && a.kind_code==raidMaster.enemyUnitMaster.code );
				isOpenClanRaid = achievementMaster!=null;
			}

			var isOwner = onClickDecide==null;
			var itemMaster = MasterVO.Instance.ItemMasterDic[isOwner ? raidMaster.required_item_code : raidMaster.member_required_item_code];

			_window.sizeDelta = isOwner ? _ownerSize : _joinSize;
			_ownerDescriptionGO.SetActive( isOwner );
			_joinDescriptionText.transform.parent.gameObject.SetActive( !isOwner );
			// Puts the cost item's name in place of the placeholder.
			_joinDescriptionText.text = JOIN_DESCRIPTION.Replace( "(itemname)", itemMaster.name );

			_normalRaidButtonGO.SetActive( isOwner && !isOpenClanRaid );
			_clanRaidButton.gameObject.SetActive( isOwner && isOpenClanRaid );
			// The clan button shows for owners only while a clan raid is open; only clan members can press it.
			_clanRaidButton.interactable = App.core.playerVO.belongToClan;

			_decideButtonGO.SetActive( !isOwner );

			// Prefills the secret word saved last time.
			_inputField.text = SavableSingleton<SecretRoomKey>.Instance.secretKey;
			_haveNum.text = itemMaster.have_num.ToString();
			_requireNum.text = isOwner ? raidMaster.required_item_num.ToString() : raidMaster.member_required_item_num.ToString();
			_requredItemText.text = itemMaster.name;

			_itemIcon.InitializeBase( itemMaster.code );
		}

		public void OnClickDecide() {
			// Guards against repeated taps: the dialog closes and the callback runs only once.
			if( !_isCreatedParty ) {
				Close();
				if( _onClickDecide!=null ) {
					_onClickDecide();
				}
				_isCreatedParty=true;
			}
		}

		public void OnClickRecruit( bool clanOnly ) {
			if( !_isCreatedParty ) {
				if( CheckSecretKeyLength() ) {
					Close();
					if( _onClickRecruit!=null ) {
						// The first argument is true when a secret word was entered; the second
						// tells which recruit button was used.
						_onClickRecruit( !string.IsNullOrEmpty( _inputField.text ), clanOnly );
					}
					_isCreatedParty=true;
				}
			}
		}

		public void OnClickDisableClanRecruit() {
			ShortMessage.Show( "クランに所属されていません" );
		}

		private bool CheckSecretKeyLength() {
			var inputText = _inputField.text;
			// Empty text is allowed and means no secret word. Any other text must be 4 to 8
			// characters, so 3 or 9 characters fail and nothing is saved.
			if( inputText.Length>0 ) {
				if( inputText.Length<4 || 8<inputText.Length ) {
					ShortMessage.Show( "あいことばは4〜8文字で指定してください" );
					return false;
				}
			}
			// Accepted text, including empty text, is saved so the next Initialize prefills it.
			SavableSingleton<SecretRoomKey>.Instance.secretKey = inputText;
			SavableSingleton<SecretRoomKey>.Instance.Save();
			return true;
		}
	}
}
