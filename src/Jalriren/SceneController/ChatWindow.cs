/*
 * Runs the in-game chat panel. It keeps one lazily created MessageList per channel and fills them
 * from messages loaded through App.proxy.messageProxy. Outgoing text and stamps go to
 * messageProxy.Create with arguments chosen by the current _mode. Open loads messages, rebuilds
 * every channel list, restores the last tab, slides the panel in and then loads the personal
 * conversation tabs. _mode and _lastPersonalPlayerVO are shared by sending, receive filtering and
 * list lookup, so every tab handler sets both. While the panel is closed, incoming messages only
 * drive the balloon notification and the personal tab previews.
 */
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using DG.Tweening;
using Scenes.Matching;
using Scenes.Shared;
using Scenes.Shared.Icon;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;
namespace Jalriren.SceneController
{
	public class ChatWindow : MonoBehaviour
	{
		/// <summary>
		/// OnReceiveMessage compares (int)_mode with messageVO.message_type, so these numbers are
		/// read as message kind codes. Sound and scroll reset only fire for a message whose type
		/// equals the active mode's number.
		/// </summary>
		public enum Mode
		{
			Default,
			World,
			Guild,
			Group,
			Clan,
			Beginner,
			Personal = 10
		}
		/// <summary>
		/// When the active list's content y is at or above this value (for example -50), a newly
		/// received message snaps the content back to 0. At -300 it is left where it is.
		/// </summary>
		private const float THRESHOLD_FIX_SCROLL_Y = -100f;

		[SerializeField]
		private GameObject _modalGO;
		[SerializeField]
		private RectTransform _mainContentRt;
		[SerializeField]
		private GameObject _myMessageListItemPrefab;
		[SerializeField]
		private GameObject _myStampMessageListItemPrefab;
		[SerializeField]
		private GameObject _otherMessageListItemPrefab;
		[SerializeField]
		private GameObject _otherStampMessageListItemPrefab;
		[SerializeField]
		private GameObject _systemMessageListItemPrefab;
		[SerializeField]
		private MyButton _sendButton;
		[SerializeField]
		private MyButton _stampButton;
		[SerializeField]
		private StampModule _stampModule;
		[SerializeField]
		private InputField _input;
		[SerializeField]
		private GameObject _messageListPrefab;
		[SerializeField]
		private GameObject _messageListContaier;
		[SerializeField]
		private ToggleGroup _tabContainer;
		[SerializeField]
		private ForceIcon _forceIcon;
		[SerializeField]
		private ClanInfo _clanInfo;
		[SerializeField]
		private GameObject _personalTabPrefab;
		[SerializeField]
		private GameObject _chatProfileWindowPrefab;
		[SerializeField]
		private ChatBalloon _chatBaloon;


		/// <summary>
		/// Off-screen anchor, 2000 units along x, where the panel starts its slide-in and ends its
		/// slide-out.
		/// </summary>
		private readonly Vector2 INITIAL_POSITION = new Vector2(2000, 0);

		/// <summary>
		/// Open sets this before its asynchronous load, so repeated calls are ignored while the
		/// load is pending. OpenForPersonalChat sets it only inside its load callback.
		/// </summary>
		private bool _opened = false;
		/// <summary>
		/// Starts as Default (0). Awake moves it to World through OnClickWorldTab.
		/// </summary>
		private ChatWindow.Mode _mode;

		/// <summary>
		/// Backing fields for the lazy properties below. Each stays null until its property is
		/// first read.
		/// </summary>
		private MessageList __worldChatMessageList;
		private MessageList __guildChatMessageList;
		private MessageList __groupChatMessageList;
		private MessageList __clanChatMessageList;
		private MessageList __beginnerChatMessageList;
		private MessageList __personalChatMessageList;

		/// <summary>
		/// Personal tab GameObjects in creation order. The MAX_PERSONAL_TAB_COUNT cap is applied
		/// only in CreatePersonalTabs, so tabs added later for incoming messages or profile clicks
		/// can exceed it.
		/// </summary>
		private List<UnityEngine.GameObject> _personalTabs = new List<UnityEngine.GameObject>();
		/// <summary>
		/// Conversation partner in Personal mode. Every non-personal tab handler clears it. Sending
		/// in Personal mode reads its id, and CheckPersonalMessageToMe treats null as "no
		/// conversation open".
		/// </summary>
		private PlayerVOBase _lastPersonalPlayerVO;

		/// <summary>
		/// True while the viewport is shifted up by OFFSET_Y_FOR_IME. This keeps the shift from
		/// being applied or undone twice.
		/// </summary>
		private bool _enabledIME = false;
		private readonly float OFFSET_Y_FOR_IME = 320f;
		private readonly int MAX_PERSONAL_TAB_COUNT = 20;


		/// <summary>
		/// The first read instantiates the list prefab under the container and caches it. Any later
		/// read, including ClearList and SetActive calls, returns the same instance. The five
		/// properties below work the same way.
		/// </summary>
		private MessageList _worldChatMessageList
		{
			get
			{
				var instance = __worldChatMessageList ??
					UnityEngine.Object.Instantiate(_messageListPrefab, _messageListContaier.transform).GetComponent<MessageList>();
				__worldChatMessageList = instance;
				return instance;
			}
		}
		private MessageList _guildChatMessageList
		{
			get
			{
				var instance = __guildChatMessageList ??
					UnityEngine.Object.Instantiate(_messageListPrefab, _messageListContaier.transform).GetComponent<MessageList>();
				__guildChatMessageList = instance;
				return instance;
			}
		}
		private MessageList _groupChatMessageList
		{
			get
			{
				var instance = __groupChatMessageList ??
					Instantiate(_messageListPrefab, _messageListContaier.transform).GetComponent<MessageList>();
				__groupChatMessageList = instance;
				return instance;
			}
		}
		private MessageList _clanChatMessageList
		{
			get
			{
				var instance = __clanChatMessageList ??
					Instantiate(_messageListPrefab, _messageListContaier.transform).GetComponent<MessageList>();
				__clanChatMessageList = instance;
				return instance;
			}
		}
		private MessageList _beginnerChatMessageList
		{
			get
			{
				var instance = __beginnerChatMessageList ??
					Instantiate(_messageListPrefab, _messageListContaier.transform).GetComponent<MessageList>();
				__beginnerChatMessageList = instance;
				return instance;
			}
		}
		private MessageList _personalChatMessageList
		{
			get
			{
				var instance = __personalChatMessageList ??
					Instantiate(_messageListPrefab, _messageListContaier.transform).GetComponent<MessageList>();
				__personalChatMessageList = instance;
				return instance;
			}
		}

		public bool IsOpened
		{
			get
			{
				return _opened;
			}
		}

		/// <summary>
		/// Assigns the mode only when it changes. It does not refresh lists or buttons; the tab
		/// handlers do that.
		/// </summary>
		private void SetMode(Mode value)
		{
			if (_mode == value) return;
			_mode = value;
		}

		/// <summary>
		/// Selects the World tab because _mode starts as Default. Ending an edit pulls the viewport
		/// back down unless Escape was pressed in this frame or the input is disabled.
		/// </summary>
		private void Awake()
		{
			OnClickWorldTab();
			_input.onValueChanged.AddListener((_) => DeleteSurrogateText());
			_input.onEndEdit.AddListener((val) =>
			{
				if (Input.GetKeyDown(KeyCode.Escape) ||
				!_input.interactable) return;
				AdjustViewPortForIME(true);
			});
		}

		/// <summary>
		/// Strips every UTF-16 surrogate half, which removes characters outside the Basic
		/// Multilingual Plane. For example "a😀b" becomes "ab". Assigning text fires onValueChanged
		/// again, but that pass finds nothing to remove.
		/// </summary>
		public void DeleteSurrogateText()
		{
			var chars = _input.text.ToCharArray().
				Where(a => !char.IsSurrogate(a));
			_input.text = new string(chars.ToArray());
		}

		/// <summary>
		/// Shifts the viewport up by OFFSET_Y_FOR_IME when the field is tapped, so the list stays
		/// visible above the on-screen keyboard.
		/// </summary>
		public void OnPointerClickInputField()
		{
			AdjustViewPortForIME(false);
		}

		/// <summary>
		/// Sends the input text to the channel of the current mode. The Create arguments are, in
		/// order: text, kind, guild id, group, clan code, receiver id and stamp name. In Default
		/// mode no case matches, so nothing is sent, but the input is still cleared.
		/// </summary>
		public void OnClickSendButton()
		{
			var message = _input.text;

			switch (_mode)
			{
				case Mode.World:
					App.proxy.messageProxy.Create
						(message, MessageVO.Kinds.World, 0, 0);
					break;
				case Mode.Guild:
					App.proxy.messageProxy.Create
						(message, MessageVO.Kinds.Guild, App.core.playerVO.guild_id);
					break;
				case Mode.Group:
					App.proxy.messageProxy.Create
						(message, MessageVO.Kinds.Group, 0, App.core.playerVO.group);
					break;
				case Mode.Clan:
					App.proxy.messageProxy.Create
						(message, MessageVO.Kinds.Clan, 0, 0, App.core.playerVO.clan_code);
					break;
				case Mode.Beginner:
					App.proxy.messageProxy.Create
						(message, MessageVO.Kinds.Beginner, 0, 0);
					break;
				case Mode.Personal:
					App.proxy.messageProxy.Create
						(message, MessageVO.Kinds.Personal, 0, 0, string.Empty, _lastPersonalPlayerVO.id);
					break;
			}

			_input.text = string.Empty;
		}

		/// <summary>
		/// Uses the same routing as OnClickSendButton, but with empty text and the stamp's name as
		/// the last argument. It is handed to StampModule.Initialize in OpenTween.
		/// </summary>
		private void OnSubmitStamp(StampMasterVO stampMasterVO)
		{
			switch (_mode)
			{
				case Mode.World:
					App.proxy.messageProxy.Create
						(string.Empty, MessageVO.Kinds.World, 0, 0,
						string.Empty, 0, stampMasterVO.name);
					break;
				case Mode.Guild:
					App.proxy.messageProxy.Create
						(string.Empty, MessageVO.Kinds.Guild, App.core.playerVO.guild_id,
						0, string.Empty, 0, stampMasterVO.name);
					break;
				case Mode.Group:
					App.proxy.messageProxy.Create
						(string.Empty, MessageVO.Kinds.Group, 0,
						App.core.playerVO.group, string.Empty, 0, stampMasterVO.name);
					break;
				case Mode.Clan:
					App.proxy.messageProxy.Create
						(string.Empty, MessageVO.Kinds.Clan, 0, 0,
						App.core.playerVO.clan_code, 0, stampMasterVO.name);
					break;
				case Mode.Beginner:
					App.proxy.messageProxy.Create
						(string.Empty, MessageVO.Kinds.Beginner, 0, 0,
						string.Empty, 0, stampMasterVO.name);
					break;
				case Mode.Personal:
					App.proxy.messageProxy.Create
						(string.Empty, MessageVO.Kinds.Personal, 0, 0,
						string.Empty, _lastPersonalPlayerVO.id, stampMasterVO.name);
					break;
			}
		}

		/// <summary>
		/// Sets up the force icon and clan badge right away. The clan badge is hidden when
		/// clan_code is empty. Everything else waits for the message load callback.
		/// </summary>
		public void Open()
		{
			if (_opened)
			{
				return;
			}

			_opened = true;

			_forceIcon.SetIcon(App.core.playerVO.group);

			if (string.IsNullOrEmpty(App.core.playerVO.clan_code))
			{
				_clanInfo.gameObject.SetActive(false);
			}
			else
			{
				_clanInfo.gameObject.SetActive(true);
				_clanInfo.Set(App.core.playerVO.clan_code);
			}

			// The lists are rebuilt before ActivateLastOpenedList, so the restored tab already
			// holds its items. Personal tabs are requested only after the slide-in has started.
			App.proxy.messageProxy.Load(() =>
			{
				_chatBaloon.Close();

				SetListOnOpen();
				ActivateLastOpenedList();

				OpenTween();

				App.proxy.messageProxy.LoadPersonalChatMemberList((conversationVOs) =>
				{
					CreatePersonalTabs(conversationVOs);
				});

			});
		}

		/// <summary>
		/// Restores the viewport shift before sliding out, so the next open starts with _enabledIME
		/// false.
		/// </summary>
		public void Close()
		{
			if (!_opened)
			{
				return;
			}

			_opened = false;

			AdjustViewPortForIME(restore: true);

			_stampModule.CloseStampWindown();

			CloseTween();
		}

		/// <summary>
		/// Opens the panel straight onto one player's conversation without checking _opened. _mode
		/// is reset to Default so that OnClickPersonalButton does not return early when this player
		/// was already the partner.
		/// </summary>
		public void OpenForPersonalChat(PlayerVOBase playerVOBase)
		{
			_lastPersonalPlayerVO = playerVOBase;

			App.proxy.messageProxy.Load(() =>
			{
				SetListOnOpen();
				_mode = Mode.Default;
				OnClickPersonalButton(_lastPersonalPlayerVO);
				_opened = true;
				OpenTween();
			});
		}

		/// <summary>
		/// Sorts by id in ascending order, so the oldest messages are instantiated first and the
		/// newest end up last in each list.
		/// </summary>
		private void SetListOnOpen()
		{
			var messageVOs = App.core.messageVOList.
			OrderBy((vo) => vo.id).ToList();

			CreateMessageListItems(messageVOs);
		}

		/// <summary>
		/// Each tab handler returns early when _mode already equals its own mode, so _mode is
		/// cleared to Default first to force the restore. If the last mode was Default, no case
		/// matches and no list is activated.
		/// </summary>
		private void ActivateLastOpenedList()
		{
			var lastMode = _mode; _mode = Mode.Default;

			switch (lastMode)
			{
				case Mode.World: OnClickWorldTab(active: true); break;
				case Mode.Guild: OnClickGuildTab(active: true); break;
				case Mode.Group: OnClickGroupTab(active: true); break;
				case Mode.Clan: OnClickClanTab(active: true); break;
				case Mode.Beginner: OnClickBeginnerTab(active: true); break;
				case Mode.Personal: OnClickPersonalButton(_lastPersonalPlayerVO); break;
			}
		}

		/// <summary>
		/// With personal set, only the personal list is cleared. Otherwise the five channel lists
		/// are cleared. In both cases each item is then routed by its own message_type.
		/// </summary>
		private void CreateMessageListItems(List<MessageVO> newMessageVOs, bool personal = false)
		{
			if (personal)
			{
				_personalChatMessageList.ClearList();
			}
			else
			{
				_worldChatMessageList.ClearList();
				_guildChatMessageList.ClearList();
				_groupChatMessageList.ClearList();
				_clanChatMessageList.ClearList();
				_beginnerChatMessageList.ClearList();
			}

			foreach (var messageVO in newMessageVOs)
			{
				CreateMessageListItem(messageVO);
			}
		}

		/// <summary>
		/// Picks the list by message type and the prefab by sender and stamp. The new item is
		/// parented without keeping world position, so it takes the list's layout.
		/// </summary>
		private void CreateMessageListItem(MessageVO messageVO)
		{
			var list = GetListForType(messageVO.message_type);

			/* これまでのリストアイテム数が最大保持数を超えていたら一つ削除 */
			if (list.contentRT.childCount > list.maxListNum)
				Destroy(list.contentRT.GetChild(0).gameObject);

			var prefab = GetListItemPrefabBy(messageVO);
			var messageListItemGO = Instantiate(prefab);
			messageListItemGO
				.GetComponent<MessageListItem>()
				.Initialize(messageVO, OnClickFaceIcon);
			messageListItemGO.transform.SetParent(list.contentRT, false);
		}

		/// <summary>
		/// Checks run in this order: a null sender means a system message, then stamp versus text,
		/// then own versus other. "Own" is decided by reference equality with App.core.playerVO,
		/// not by id.
		/// </summary>
		private GameObject GetListItemPrefabBy(MessageVO messageVO)
		{
			//システムメッセージかどうか
			if (messageVO.playerVOBase == null)
			{
				return _systemMessageListItemPrefab;
			}

			//スタンプメッセージかどうか
			if (messageVO.IsStamp)
			{
				if (messageVO.playerVOBase == App.core.playerVO)
				{
					return _myStampMessageListItemPrefab;
				}
				else
				{
					return _otherStampMessageListItemPrefab;
				}
			}

			//自身のメッセージか
			if (messageVO.playerVOBase == App.core.playerVO)
			{
				return _myMessageListItemPrefab;
			}
			else
			{
				return _otherMessageListItemPrefab;
			}
		}

		/// <summary>
		/// The notification and personal tab preview run even while the panel is closed. A list
		/// item is added only when the panel is open and CheckMessageToMe accepts the message.
		/// </summary>
		public void OnReceiveMessage(MessageVO messageVO)
		{
			OnReceiveMessageForNotification(messageVO);

			ApplyPersonalTabFor(messageVO);

			if (!_opened) return;

			if (!CheckMessageToMe(messageVO)) return;

			CreateMessageListItem(messageVO);


			// Sound and the scroll snap apply only to messages of the channel currently shown.
			// Messages for hidden channels are added silently.
			if (messageVO.message_type == ((int)_mode))
			{
				if (messageVO.IsStamp)
				{
					SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.STAMP);
				}
				else
				{
					SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.PAGE);
				}

				if (GetCurrentList().contentRT.anchoredPosition.y >= THRESHOLD_FIX_SCROLL_Y)
				{
					GetCurrentList().contentRT.anchoredPosition = new Vector2(0, 0);
				}
			}
		}

		/// <summary>
		/// The balloon is shown only when the setting is on and the panel is closed. Passing
		/// forBadge lets every personal message through.
		/// </summary>
		private void OnReceiveMessageForNotification(MessageVO messageVO)
		{
			if (!Settings.Instance.showChatBalloon) return;

			if (IsOpened) return;

			if (!CheckMessageToMe(messageVO, forBadge: true)) return;

			_chatBaloon.Notify(messageVO);
		}

		/// <summary>
		/// World, Beginner and System messages are always accepted. Guild, Group and Clan messages
		/// must match the player's own guild id, group or clan code. Any other kind is rejected.
		/// </summary>
		private bool CheckMessageToMe(MessageVO messageVO, bool forBadge = false)
		{
			switch (((MessageVO.Kinds)messageVO.message_type))
			{
				case MessageVO.Kinds.World:
				case MessageVO.Kinds.Beginner:
				case MessageVO.Kinds.System:
					return true;

				case MessageVO.Kinds.Guild:
					return CheckGuildMessageToMe(messageVO);

				case MessageVO.Kinds.Group:
					return CheckGroupMessageToMe(messageVO);

				case MessageVO.Kinds.Clan:
					return CheckClanMessageToMe(messageVO);

				case MessageVO.Kinds.Personal:
					return CheckPersonalMessageToMe(messageVO, forBadge);

				default: return false;
			}
		}

		private bool CheckGuildMessageToMe(MessageVO messageVO)
		{
			if (messageVO.guild_id != App.core.playerVO.guild_id)
			{
				return false;
			}

			return true;
		}

		private bool CheckGroupMessageToMe(MessageVO messageVO)
		{
			if (messageVO.group != App.core.playerVO.group)
			{
				return false;
			}

			return true;
		}

		private bool CheckClanMessageToMe(MessageVO messageVO)
		{
			if (messageVO.clan_code != App.core.playerVO.clan_code)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Outside badge checks, a personal message is accepted only while a conversation is open
		/// and the sender is either the local player or the current partner. For example, with
		/// partner id 42, a message from id 7 that is not the local player returns false.
		/// </summary>
		private bool CheckPersonalMessageToMe(MessageVO messageVO, bool forBadge)
		{
			if (forBadge) return true;

			if (_lastPersonalPlayerVO == null) return false;

			if (messageVO.playerVOBase.id != App.core.playerVO.id &&
				messageVO.playerVOBase.id != _lastPersonalPlayerVO.id)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Snaps the panel to INITIAL_POSITION and slides it to zero over 0.2 seconds. The stamp
		/// module is initialized with all stamp masters only after the slide completes, on every
		/// open.
		/// </summary>
		private void OpenTween()
		{
			_modalGO.SetActive(true);
			_mainContentRt.anchoredPosition = INITIAL_POSITION;
			_mainContentRt.gameObject.SetActive(true);
			_mainContentRt.DOAnchorPos(Vector2.zero, 0.2f).OnComplete(() =>
			{
				_stampModule.Initialize(App.core.stampMasters.Values.ToList(), OnSubmitStamp);
			});
		}

		/// <summary>
		/// The modal is hidden at once. The content object is deactivated and all lists are cleared
		/// only after the 0.2-second slide-out completes.
		/// </summary>
		private void CloseTween()
		{
			_modalGO.SetActive(false);
			_mainContentRt.DOAnchorPos(INITIAL_POSITION, 0.2f).OnComplete(() =>
			{
				_mainContentRt.gameObject.SetActive(false);
				ClearAllMessageList();
			});
		}

		/// <summary>
		/// Destroys and rebuilds every personal tab. Conversations are ordered newest parsed_time
		/// first, and then those with a null time are moved after the timed ones. Creation stops
		/// once MAX_PERSONAL_TAB_COUNT (20) tabs exist.
		/// </summary>
		private void CreatePersonalTabs(List<ConversationVO> conversationVOs)
		{
			foreach (var go in _personalTabs) Destroy(go);
			_personalTabs.Clear();
			var sorted = conversationVOs
				.OrderByDescending((a) => a.parsed_time)
				.OrderBy((__) => __.time == null);
			foreach (var convVO in sorted.ToList())
			{
				CreatePersonalTab(convVO.playerVOBase, convVO.last_message);
				if (_personalTabs.Count >= MAX_PERSONAL_TAB_COUNT) break;
			}
		}

		/// <summary>
		/// Joining _tabContainer's ToggleGroup lets only one tab be on at a time. Clicking the tab
		/// opens that player's conversation through OnClickPersonalButton.
		/// </summary>
		private PersonalTab CreatePersonalTab(PlayerVOBase playerVOBase, string message = null)
		{
			//タブを作成
			var tabGO = Instantiate(_personalTabPrefab, _tabContainer.transform);
			var tab = tabGO.GetComponent<Toggle>();
			tab.group = this._tabContainer;


			// タブの設定
			var personalTab = tabGO.GetComponent<PersonalTab>();
			personalTab.Initialize(playerVOBase, message, () =>
			{
				OnClickPersonalButton(playerVOBase);
			});
			this._personalTabs.Add(tabGO);

			return personalTab;
		}

		private void ClearAllMessageList()
		{
			_worldChatMessageList.ClearList();
			_clanChatMessageList.ClearList();
			_guildChatMessageList.ClearList();
			_groupChatMessageList.ClearList();
			_beginnerChatMessageList.ClearList();
			_personalChatMessageList.ClearList();
		}

		private void InactiveAllList()
		{
			_worldChatMessageList.gameObject.SetActive(false);
			_clanChatMessageList.gameObject.SetActive(false);
			_guildChatMessageList.gameObject.SetActive(false);
			_groupChatMessageList.gameObject.SetActive(false);
			_beginnerChatMessageList.gameObject.SetActive(false);
			_personalChatMessageList.gameObject.SetActive(false);
		}

		/// <summary>
		/// Enables or disables the send button, the stamp button and the input field together.
		/// </summary>
		private void InteractSendModule(bool pushable)
		{
			_sendButton.interactable = pushable;
			_stampButton.interactable = pushable;
			_input.interactable = pushable;
		}

		/// <summary>
		/// Each tab handler ignores calls with active false, which covers toggle-off events, and
		/// calls for the mode already shown. It clears the personal partner, shows only its own
		/// list and enables sending.
		/// </summary>
		public void OnClickWorldTab(bool active = true)
		{
			if (!active || _mode == Mode.World) return;
			SetMode(Mode.World);
			_lastPersonalPlayerVO = null;

			InactiveAllList();
			_worldChatMessageList.gameObject.SetActive(true);

			InteractSendModule(true);
		}

		public void OnClickGuildTab(bool active = true)
		{
			// The Guild tab is refused while guild_id is 0.
			if (!active || _mode == Mode.Guild || App.core.playerVO.guild_id == 0) return;
			SetMode(Mode.Guild);
			_lastPersonalPlayerVO = null;

			InactiveAllList();
			_guildChatMessageList.gameObject.SetActive(true);

			InteractSendModule(true);
		}

		public void OnClickGroupTab(bool active = true)
		{
			// The Group tab is refused while group is 0.
			if (!active || _mode == Mode.Group || App.core.playerVO.group == 0) return;
			SetMode(Mode.Group);
			_lastPersonalPlayerVO = null;

			InactiveAllList();
			_groupChatMessageList.gameObject.SetActive(true);

			InteractSendModule(true);
		}

		public void OnClickClanTab(bool active = true)
		{
			// The Clan tab is refused while clan_code is null or empty.
			if (!active || _mode == Mode.Clan || string.IsNullOrEmpty(App.core.playerVO.clan_code)) return;
			SetMode(Mode.Clan);
			_lastPersonalPlayerVO = null;

			InactiveAllList();
			_clanChatMessageList.gameObject.SetActive(true);

			InteractSendModule(true);
		}

		public void OnClickBeginnerTab(bool active = true)
		{
			if (!active || _mode == Mode.Beginner) return;
			SetMode(Mode.Beginner);
			_lastPersonalPlayerVO = null;

			InactiveAllList();
			_beginnerChatMessageList.gameObject.SetActive(true);

			InteractSendModule(true);
		}

		public void PalySelectSE()
		{
			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
		}

		/// <summary>
		/// Returns early when the same partner is already shown. Mode and partner are set before
		/// the asynchronous load, so sends made in between already go to this player. The callback
		/// rebuilds the personal list from personalMessageVOList, oldest first.
		/// </summary>
		public void OnClickPersonalButton(PlayerVOBase playerVOBase)
		{
			if (_mode == Mode.Personal && _lastPersonalPlayerVO == playerVOBase) return;
			_lastPersonalPlayerVO = playerVOBase;
			SetMode(Mode.Personal);

			/* タブを選択した時に、そのプレーヤーとの会話のみ表示させる */
			App.proxy.messageProxy.LoadPersonalMessage(playerVOBase.id, () =>
			{
				InactiveAllList();
				InteractSendModule(true);
				_personalChatMessageList.gameObject.SetActive(true);

				var messageVOs = App.core.personalMessageVOList.
				OrderBy((vo) => vo.id).ToList();
				CreateMessageListItems(messageVOs, personal: true);
			});
		}

		/// <summary>
		/// Opens a profile dialog for the clicked sender. Its action selects or creates that
		/// player's tab and then opens the conversation.
		/// </summary>
		public void OnClickFaceIcon(PlayerVOBase playerVOBase)
		{
			var profileWindow = UnityEngine.Object.Instantiate(_chatProfileWindowPrefab).GetComponent<ChatProfileWindow>();
			profileWindow.Initialize(playerVOBase,
			() =>
			{
				SelectPersonalTabFor(playerVOBase);
				OnClickPersonalButton(playerVOBase);
			},
			ableToGuildButton: true);
			DialogManager.Open(profileWindow);
		}

		/// <summary>
		/// System messages share the World list. Any unknown type also falls back to the World
		/// list.
		/// </summary>
		private MessageList GetListForType(int type)
		{
			switch (((MessageVO.Kinds)type))
			{
				case MessageVO.Kinds.World:
				case MessageVO.Kinds.System: return _worldChatMessageList;
				case MessageVO.Kinds.Guild: return _guildChatMessageList;
				case MessageVO.Kinds.Group: return _groupChatMessageList;
				case MessageVO.Kinds.Clan: return _clanChatMessageList;
				case MessageVO.Kinds.Beginner: return _beginnerChatMessageList;
				case MessageVO.Kinds.Personal: return _personalChatMessageList;
				default: return _worldChatMessageList;
			}
		}

		/// <summary>
		/// Default mode is treated as World when looking up the active list.
		/// </summary>
		private MessageList GetCurrentList()
		{
			switch (this._mode)
			{
				case Mode.Default:
				case Mode.World: return _worldChatMessageList;
				case Mode.Guild: return _guildChatMessageList;
				case Mode.Group: return _groupChatMessageList;
				case Mode.Clan: return _clanChatMessageList;
				case Mode.Beginner: return _beginnerChatMessageList;
				case Mode.Personal: return _personalChatMessageList;
				default: return _worldChatMessageList;
			}
		}

		/// <summary>
		/// Toggles the viewport shift. For example, with _enabledIME false, a call with restore
		/// false sets it true and adds 320 to y. A repeated call is a no-op, and a call with
		/// restore true subtracts 320 again.
		/// </summary>
		private void AdjustViewPortForIME(bool restore = false)
		{
			var viewport = (RectTransform)_messageListContaier.transform;

			if (_enabledIME == !restore) return;
			_enabledIME = !restore;

			var offset = !restore ? OFFSET_Y_FOR_IME : -OFFSET_Y_FOR_IME;
			Vector2 position;
			position = new Vector2(viewport.anchoredPosition.x, viewport.anchoredPosition.y + offset);
			viewport.anchoredPosition = position;
		}
		/// <summary>
		/// Linear search over the tab objects by player id. Returns null when no tab matches.
		/// </summary>
		private PersonalTab GetPersonalTabFor(PlayerVOBase playerVOBase)
		{
			foreach (var go in _personalTabs)
			{
				var tab = go.GetComponent<PersonalTab>();
				if (tab.player_id == playerVOBase.id) return tab;
			}
			return null;
		}
		/// <summary>
		/// Creates the tab if it is missing, which can go beyond the tab cap. Setting isOn switches
		/// off the other toggles in the group.
		/// </summary>
		private void SelectPersonalTabFor(PlayerVOBase playerVOBase)
		{
			var tab = GetPersonalTabFor(playerVOBase) ??
				CreatePersonalTab(playerVOBase);
			var toggle = tab.GetComponent<Toggle>();
			toggle.isOn = true;
		}
		/// <summary>
		/// For personal messages the local player sent, the tab is keyed by the receiver. A bare
		/// PlayerVOBase carrying only receive_player_id stands in for that player. A tab created
		/// here starts without a last message until Apply sets one.
		/// </summary>
		private void ApplyPersonalTabFor(MessageVO messageVO)
		{
			if (messageVO.message_type != ((int)MessageVO.Kinds.Personal)) return;

			var playerVOBase = messageVO.playerVOBase;
			if (playerVOBase.id == App.core.playerVO.id)
			{
				playerVOBase = new PlayerVOBase();
				playerVOBase.id = messageVO.receive_player_id;
			}
			var tab = GetPersonalTabFor(playerVOBase) ??
				CreatePersonalTab(playerVOBase);
			tab.Apply(messageVO);
		}
	}
}
