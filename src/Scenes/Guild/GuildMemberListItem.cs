/*
 * A member list row that fills in the player info, picks the background for the local player
 * versus others, shows a marker by role, and offers kick and authorize buttons. Each press
 * forwards the row's player data to the matching callback and does nothing when no callback is
 * set.
 */
using Jalriren.Core;
using Jalriren.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;

namespace Scenes.Guild
{
    public class GuildMemberListItem : TableViewCell<GuildMemberListItemData>
    {
        #region SerializeField

        [SerializeField]
        private Shared.PlayerInfoAssignment _playerInfo;

        [SerializeField]
        private GameObject _myBGGO;

        [SerializeField]
        private GameObject _otherBGGO;

		[SerializeField]
		private GameObject _kickButtonGO;

        [SerializeField]
        private GameObject _authorizeButtonGO;

        [SerializeField]
        private GameObject _ownerGO;

        [SerializeField]
        private GameObject _adminGO;

        [SerializeField]
        private Button _listItemButton;

		#endregion

		private GuildMemberListItemData _data;

		public override void UpdateContent(GuildMemberListItemData data)
        {
            _data = data;

            _playerInfo.SetData(data.guildMemberVO.player_vo);

            // 自分かどうか
            bool isMine = data.guildMemberVO.player_vo.id == App.core.playerVO.id;

            _myBGGO.SetActive(isMine);
            _otherBGGO.SetActive(!isMine);

            // Role 1 turns on the owner marker and role 2 the admin marker; any other role shows
            // neither.
            _ownerGO.SetActive(data.guildMemberVO.role == 1);
            _adminGO.SetActive(data.guildMemberVO.role == 2);

            // Kick and authorize appear only on other players' rows, only when amIAdmin is set and
            // only when the row's role is not 1; both buttons follow this same rule.
            _kickButtonGO.SetActive(!isMine && data.amIAdmin && data.guildMemberVO.role != 1);
		    _authorizeButtonGO.SetActive(!isMine && data.amIAdmin && data.guildMemberVO.role != 1);

            // The local player's own row cannot be pressed.
            _listItemButton.enabled = !isMine;
		}

        public void OnClickListItem()
        {
            if (_data.onClickListItem != null)
            {
                _data.onClickListItem(_data.guildMemberVO.player_vo);
            }
        }

		public void OnClickAuthorizeButton()
        {
            if (_data.onClickAuthorize != null)
            {
                _data.onClickAuthorize(_data.guildMemberVO.player_vo);
            }
        }

        public void OnClickKickButton()
        {
            if (_data.onClickKick != null)
            {
                _data.onClickKick(_data.guildMemberVO.player_vo);
            }
        }
    }
}
