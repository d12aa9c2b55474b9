/*
 * Dialog showing a player's name, rank, face icon and clan, with a button for messaging that
 * player. Initialize must run before display; it stores the callback that OnClickMessageButton
 * calls before closing the dialog. Clicking the modal area also closes it, and disposal destroys
 * the whole GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared;

namespace Jalriren.SceneController
{
	public class ChatProfileWindow : DialogBase
	{
		[SerializeField] private ProfileFaceIconCreator _faceIconCreator;
		[SerializeField] private Text _playerNameText;
		[SerializeField] private ImageNum _playerRankImageNum;
		[SerializeField] private MyButton _messageButton;
		[SerializeField] private ClanInfo _clanInfo;

		private PlayerVOBase _playerVOBase;
		private Action _onClickMessage;

		public override Action onClickModal => Close;

		public void Initialize(PlayerVOBase playerVOBase, Action onClickMessage, bool ableToGuildButton = true)
		{
			_playerVOBase = playerVOBase;
			_onClickMessage = onClickMessage;

			_playerNameText.text = _playerVOBase.name;
			_playerRankImageNum.CreateNum(_playerVOBase.rank, ImageNum.ALIGNMENT.RIGHT);

			// The clan panel is shown only when the clan code exists in master data, so Set never
			// gets an unknown code.
			if (_playerVOBase.belongToClan && MasterVO.Instance.ClanMasterDic.ContainsKey(_playerVOBase.clan_code))
			{
				_clanInfo.gameObject.SetActive(true);
				_clanInfo.Set(_playerVOBase.clan_code);
			}
			else
			{
				_clanInfo.gameObject.SetActive(false);
			}

			_faceIconCreator.Create(playerVOBase, false);
		}

		public void OnClickMessageButton()
		{
			_onClickMessage();
			Close();
		}

		protected override void Dispose()
		{
			base.Dispose();
			// Runs after the base teardown, so this window instance is not kept for reuse.
			Destroy(gameObject);
		}
	}
}
