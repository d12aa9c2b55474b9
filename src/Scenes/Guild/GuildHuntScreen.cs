/*
 * Hosts the guild hunt screen, switching between the supply module and the enemy module according
 * to the hunt status. On Awake it opens the guild channel and registers itself on App.core, and it
 * undoes both before returning. Initialize and StateChange drive phase changes, playing the boss
 * appearance effect or a stamp animation before the new module is shown. It also keeps a capped
 * list of hunt messages with the newest on top, and links to the guild screen through the tab.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.VO;
using DG.Tweening;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scenes.Guild
{
	public class GuildHuntScreen : ScreenBase
	{
		[SerializeField] private Image _modalImage;
		[SerializeField] private Sprite _supplyPhaseSprite;
		[SerializeField] private Sprite _enemyPhaseSprite;
		[SerializeField] private GuildHuntSupplyModule _supplyModule;
		[SerializeField] private GuildHuntEnemyModule _enemyModule;
		[SerializeField] private GameObject _messageListGO;
		[SerializeField] private GameObject _huntingMessageListItemPrefab;
		[SerializeField] private GuildTab _guildTab;
		[SerializeField] private GameObject _guildScreenPrefab;
		[SerializeField] private GuildBossAppearanceAnimation _appearAnimation;
		[SerializeField] private GameObject _stampGO;
		[SerializeField] private SharedSEContainer _stampSE;

		/// <summary>
		/// Upper bound on message rows kept in _messageListItemList.
		/// </summary>
		private const int MAX_MESSAGE_NUM = 30;
		private List<HuntingMessageListItem> _messageListItemList = new List<HuntingMessageListItem>();

		public GuildHuntSupplyModule guildHuntSupplyModule
		{
			get
			{
				return _supplyModule;
			}
		}

		public GuildHuntEnemyModule guildHuntEnemyModule
		{
			get
			{
				return _enemyModule;
			}
		}

		private void Awake()
		{
			SetScreenAvailable();
			onBeforeReturn = delegate ()
			{
				UnSetScreenAvailable();
			};
		}

		public void SetScreenAvailable()
		{
			App.proxy.fayeProxy.OpenGuildCh(App.core.playerVO.guild_id,null);
			App.core.currentGuildHuntScreen = this;
		}

		public void UnSetScreenAvailable()
		{
			App.proxy.fayeProxy.CloseGuildCh();
			App.core.currentGuildHuntScreen = null;
		}

		/// <summary>
		/// A finished VO at status nextStatus - 1 is shown first so the previous phase is visible
		/// before the transition plays. HUNTING shows the real VO only after the appearance effect.
		/// HUNTED shows it only after the stamp and the confirm dialog. Other statuses switch at
		/// once.
		/// </summary>
		public void Initialize(HuntingVO huntingVO, int nextStatus)
		{
			HuntingVO vo = HuntingVO.CreateFinishedHuntingVO(huntingVO.hunting_code, nextStatus - 1, huntingVO.messages);
			switch(nextStatus)
			{
			case (int)HuntingVO.STATUS.HUNTING:
				ChangeModules(vo);
                _appearAnimation.StartEffect(delegate ()
					{
						ChangeModules(huntingVO);
					});
				break;
			case (int)HuntingVO.STATUS.HUNTED:
				ChangeModules(vo);
				StartStampAnimation(huntingVO);
				break;
			default:
				ChangeModules(huntingVO);
				break;
			}
			SetMessageWindow(huntingVO);
			_guildTab.Initialize(false,OpenGuildScreen, null);
		}

        /// <summary>
        /// During cool time the shared hunting status is reported as 0 whatever the VO's status.
        /// Supplying and unknown statuses show the supply module, which gets StateChange as its
        /// callback. Hunting and hunted both show the enemy module.
        /// </summary>
        private void ChangeModules(HuntingVO huntingVO)
        {
			if (huntingVO.inCoolTime) {
				App.core.huntingStatus = 0;
			} else {
				App.core.huntingStatus = huntingVO.status;
			}
            switch (huntingVO.status)
            {
                case (int)HuntingVO.STATUS.SUPPLYING:
                    _supplyModule.gameObject.SetActive(true);
                    _enemyModule.gameObject.SetActive(false);
                    _modalImage.sprite = _supplyPhaseSprite;
                    _supplyModule.InitializeSupplyModule(huntingVO, StateChange);
                    break;
                case (int)HuntingVO.STATUS.HUNTING:
                    _supplyModule.gameObject.SetActive(false);
                    _enemyModule.gameObject.SetActive(true);
                    _modalImage.sprite = _enemyPhaseSprite;
                    _enemyModule.InitializeEnemyModule(huntingVO);
                    break;
                case (int)HuntingVO.STATUS.HUNTED:
                    _supplyModule.gameObject.SetActive(false);
                    _enemyModule.gameObject.SetActive(true);
                    _modalImage.sprite = _enemyPhaseSprite;
                    _enemyModule.InitializeEnemyModule(huntingVO);
                    break;
                default:
                    _supplyModule.gameObject.SetActive(true);
                    _enemyModule.gameObject.SetActive(false);
                    _modalImage.sprite = _supplyPhaseSprite;
                    _supplyModule.InitializeSupplyModule(huntingVO, StateChange);
                    break;
            }
        }

        /// <summary>
        /// Clearing first keeps the rows matched to this VO. Because each row goes to the top, the
        /// last message in the list ends up first on screen.
        /// </summary>
        private void SetMessageWindow(HuntingVO huntingVO)
		{
			ClearListItems();
			foreach (HuntingMessageVO messageVO in huntingVO.messages)
			{
				AddMessage(messageVO);
			}
		}

		/// <summary>
		/// Once 30 rows exist, the oldest added row (index 0) is destroyed before the new one is
		/// added, so the 31st message removes the first.
		/// </summary>
		public void AddMessage(HuntingMessageVO messageVO)
		{
			HuntingMessageListItem component = UnityEngine.Object.Instantiate(_huntingMessageListItemPrefab).GetComponent<HuntingMessageListItem>();
			component.Initialize(messageVO);
			component.transform.SetParent(_messageListGO.transform, false);
			component.transform.SetAsFirstSibling();
			if (_messageListItemList.Count >= MAX_MESSAGE_NUM)
			{
				UnityEngine.Object.Destroy(_messageListItemList[0].gameObject);
				_messageListItemList.RemoveAt(0);
			}
			_messageListItemList.Add(component);
		}

		private void ClearListItems()
		{
			foreach (HuntingMessageListItem huntingMessageListItem in _messageListItemList)
			{
				UnityEngine.Object.Destroy(huntingMessageListItem.gameObject);
			}
			_messageListItemList.Clear();
		}

		/// <summary>
		/// From supplying, a move to hunting plays the appearance effect and a move to hunted plays
		/// the stamp. From hunting, a move to hunted or back to supplying plays the stamp, whose
		/// dialog then switches modules. Other pairs do nothing.
		/// </summary>
		public void StateChange(HuntingVO huntingVO, HuntingVO.STATUS beforeState)
		{
			switch(beforeState)
			{
			case HuntingVO.STATUS.SUPPLYING:
				_supplyModule.UpdateSupplyData(huntingVO, false);
				if (huntingVO.status == (int)HuntingVO.STATUS.HUNTING)
				{
					_appearAnimation.StartEffect(delegate ()
						{
							ChangeModules(huntingVO);
						});
				}
				else if (huntingVO.status == (int)HuntingVO.STATUS.HUNTED)
				{
					StartStampAnimation(huntingVO);
				}
				break;
			case HuntingVO.STATUS.HUNTING:
				if (huntingVO.status == (int)HuntingVO.STATUS.HUNTED)
				{
					StartStampAnimation(huntingVO);
				} else if (huntingVO.status == (int)HuntingVO.STATUS.SUPPLYING) {
                    StartStampAnimation(huntingVO);
                }
				break;
            }
		}

		/// <summary>
		/// The modal blocks input for the whole run. The stamp starts transparent at scale 3, then
		/// over 1.5 s shrinks to 1 and fades in together. The stamp sound plays when that ends,
		/// followed by a 0.25 s shake and a 1 s pause, about 2.75 s in all. Only then does the
		/// modal hide and the reward dialog open.
		/// </summary>
		private void StartStampAnimation(HuntingVO huntingVO)
		{
			CanvasModal.Instance.Show();
			Image component = _stampGO.GetComponent<Image>();
			component.color = new Color(1f, 1f, 1f, 0f);
			_stampGO.transform.localScale = new Vector3(3f, 3f, 1f);
			GoTween goTween = _stampGO.transform.scaleTo(1.5f, 1f, GoEaseType.QuintIn, false);
			GoTween goTween2 = component.colorTo(1.5f, Color.white);
			GoTween goTween3 = Go.to(_stampGO.transform, 0.25f, new GoTweenConfig().shake(new Vector3(0.5f, 0.5f), GoShakeType.Position, 1));
			GoTweenChain goTweenChain = new GoTweenChain();
			GoTweenFlow goTweenFlow = new GoTweenFlow();
			goTweenFlow.insert(0f, goTween);
			goTweenFlow.insert(0f, goTween2);
			goTweenFlow.setOnCompleteHandler(delegate (AbstractGoTween t)
				{
					SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.STAMP);
				});
			goTweenChain.append(goTweenFlow);
			goTweenChain.append(goTween3);
			goTweenChain.appendDelay(1f);
			goTweenChain.setOnCompleteHandler(delegate (AbstractGoTween t)
				{
					t.destroy();
					CanvasModal.Instance.Hide();
					OpenConfirmRewardWindow(huntingVO);
				});
			goTweenChain.play();
			_stampGO.SetActive(true);
		}

		/// <summary>
		/// Modules switch to the new VO only when the dialog's button is pressed.
		/// </summary>
		private void OpenConfirmRewardWindow(HuntingVO huntingVO)
		{
			DialogManager.Open(ConfirmDialog.Build("討伐完了", "強敵を討伐しました\n(※討伐報酬は贈り物に送付済みです)", delegate ()
			{
				ChangeModules(huntingVO);
			}, "決定"), true, false);
		}

		/// <summary>
		/// Opens the guild screen, replacing all screens, only if the player is still listed as a
		/// member and the guild is active. Otherwise it resets the player's guild info and hunting
		/// status and shows a notice.
		/// </summary>
		public void OpenGuildScreen()
		{
			App.proxy.guildProxy.Load(App.core.playerVO.guild_id, delegate (GuildVO guildVO)
			{
				if (guildVO.guild_member_vos.Exists((GuildMemberVO a) => a.player_vo.id == App.core.playerVO.id) && guildVO.active)
				{
					GuildScreen component = UnityEngine.Object.Instantiate(_guildScreenPrefab).GetComponent<GuildScreen>();
					component.Initialize(guildVO);
					ScreenManager.CloseAllScreen();
					ScreenManager.Open(component, true, true, true);
				}
				else
				{
					App.core.playerVO.UpdateGuildInfo(0, "未所属");
					App.core.huntingStatus = 0;
					ConfirmDialog f_dialog = ConfirmDialog.Build("確認", "所属していた同盟を脱退しました", null, "決定");
					DialogManager.Open(f_dialog, true, false);
				}
			});
		}

		/// <summary>
		/// Reloads hunt data and runs Initialize again, which also rebuilds the message list and
		/// the tab.
		/// </summary>
		public void RefreshScreen()
		{
			App.proxy.huntingProxy.Load(delegate (HuntingVO huntingVO, int nextStatus)
				{
					Initialize(huntingVO, nextStatus);
				});
		}
	}
}
