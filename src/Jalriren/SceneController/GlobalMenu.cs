/*
 * Drives the shared header menu. It shows the player's currency and AP, the title text, the
 * profile icon, the ranking banner, the chat window and a return button, and it routes header
 * button clicks to dialogs and screens. Initialize binds the display to App.core.playerVO and
 * SceneLoader through UniRx subscriptions kept in _subscriptions. Dispose runs on OnDestroy and
 * again at the start of Initialize, so calling Initialize more than once does not stack handlers.
 * Several click handlers check clearTutorialStory first and show a lock message instead of acting
 * until the tutorial story is cleared.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using Jalriren.Extensions;
using Jalriren.Core;
using Jalriren.VO;
using Scenes;
using Scenes.Garden;
using Scenes.Shared;
using Scenes.Home;
using Scenes.Matching;
using Scenes.Guild;
using Scenes.ChargeShop;

namespace Jalriren.SceneController
{
	public class GlobalMenu : MonoBehaviour
	{
		[SerializeField] private Button _returnButton;
		[SerializeField] private ProfileFaceIcon _profileFaceIcon;
		[SerializeField] private GameObject _profileDialogPrefab;
		[SerializeField] private ForceRankingBanner _forceRankingBanner;
		[SerializeField] private GameObject _homeGO;
		[SerializeField] private Text _titleText;
		[SerializeField] private Text _subTitleText;
		[SerializeField] private Text _gemText;
		[SerializeField] private Text _manaText;
		[SerializeField] private Text _apText;
		[SerializeField] private ChatWindow _chatWindow;
		[SerializeField] private GameObject _powerDialogPrefab;
		[SerializeField] private GameObject _chargeShopDialogPrefab;
		[SerializeField] private GameObject _selectAgeDialogPrefab;
		[SerializeField] private Animator _raidHelpAnimator;
		[SerializeField] private GameObject _raidListScreenPrefab;
		[SerializeField] private GameObject _tutorialButtonGO;
		[SerializeField] private GameObject _shortcutDialogPrefab;
		[SerializeField] private GameObject _titleBadge;
		private GameObject _rootGO;
		private GameObject _headerGO;
		/// <summary>
		/// Holds every subscription made by Initialize and SubscribeApRecovering, so Dispose can
		/// release all of them together.
		/// </summary>
		private List<IDisposable> _subscriptions = new List<IDisposable>();


		/// <summary>
		/// Falls back to this component's own game object the first time it is read while the field
		/// is unset.
		/// </summary>
		public GameObject rootGO
		{
			get
			{
				if (_rootGO == null)
				{
					_rootGO = this.gameObject;
				}

				return _rootGO;
			}
		}


		/// <summary>
		/// Looked up through FindDeep with the name "Header" and cached; while that lookup gives
		/// null it is repeated on each read.
		/// </summary>
		public GameObject headerGO
		{
			get
			{
				if (_headerGO == null)
				{
					_headerGO = rootGO.FindDeep("Header");
				}

				return _headerGO;
			}
		}

		public ChatWindow chatWindow
		{
			get
			{
				return _chatWindow;
			}
		}


		public void OnDestroy()
		{
			this.Dispose();
		}


		public void Dispose()
		{
			this._subscriptions.ForEach(a =>
			{
				a.Dispose();
			});
			this._subscriptions.Clear();
		}


		public void Initialize()
		{
			this._profileFaceIcon.Initialize(App.core.playerVO, true);
            _titleBadge.SetActive(ShownData.HasNotShownTitle());
			this._forceRankingBanner.UpdateBy(App.core.playerVO);
			// Incoming chat messages from fayeProxy go straight to the chat window, and this
			// replaces any handler assigned earlier.
			App.proxy.fayeProxy.onReceiveChatMessage = this._chatWindow.OnReceiveMessage;

			// Releases the subscriptions from an earlier call before new ones are added, so
			// calling Initialize twice leaves one set of handlers.
			this.Dispose();

			// ObserveEveryValueChanged checks the value every frame and emits on change, including
			// the first value when subscribed, so the text fills in immediately.
			var manaSubs = App.core.playerVO.ObserveEveryValueChanged(a => a.money)
				.Select(a => a.NumberWithDelimiter())
				.SubscribeToText(this._manaText);
			this._subscriptions.Add(manaSubs);

			var gemSubs = App.core.playerVO.ObserveEveryValueChanged(a => a.power)
				.Select(a => a.NumberWithDelimiter())
				.SubscribeToText(this._gemText);
			this._subscriptions.Add(gemSubs);

			var sceneSubs = SceneLoader.Instance.ObserveEveryValueChanged(a => a.currentSceneName).Subscribe(a =>
			{
				// The home button is hidden only while the current scene is named "Garden".
				this._homeGO.SetActive(a != "Garden");
			});
			this._subscriptions.Add(sceneSubs);

			// Colour rule: ap at or above gameInfoVO.max_ap is red, ap at or above the player's
			// max_ap is yellow, and ap below both is plain. For example, with a player max of 50
			// and a game max of 999, ap 30 shows "30/50", ap 60 shows a yellow 60 over 50, and ap
			// 999 shows a red 999.
			var apSubs = App.core.playerVO.ObserveEveryValueChanged(a => a.ap).Subscribe(a =>
			{
				this._apText.text =
					(a < App.core.gameInfoVO.max_ap
						? a < App.core.playerVO.max_ap
							? a.ToString()
							: "<color=#fce14e>" + a + "</color>"
						: "<color=#d9153a>" + a + "</color>") +
					"/" + App.core.playerVO.max_ap;
			});
			this._subscriptions.Add(apSubs);

			// Builds the same text as the ap subscription, so a change to either ap or max_ap
			// refreshes the display with the current pair.
			var maxApSubs = App.core.playerVO.ObserveEveryValueChanged(a => a.max_ap).Subscribe(a =>
			{
				this._apText.text =
					(App.core.playerVO.ap < App.core.gameInfoVO.max_ap
						? App.core.playerVO.ap < a
							? App.core.playerVO.ap.ToString()
							: "<color=#fce14e>" + App.core.playerVO.ap + "</color>"
						: "<color=#d9153a>" + App.core.playerVO.ap + "</color>") +
					"/" + a;
			});
			this._subscriptions.Add(maxApSubs);

			var existenceSubs = App.core.isExistenceMatchingList.Subscribe(a =>
			{
				// Plays the "RaidButton" animation while isExistenceMatchingList is true and
				// "Default" otherwise.
				this._raidHelpAnimator.Play(a ? "RaidButton" : "Default");
			});
			this._subscriptions.Add(existenceSubs);

			// Started after Dispose, so only one recovery timer runs per Initialize.
			this.SubscribeApRecovering();
		}


		public void OnClickActionPointConfirmButton()
		{
			// Refuses the purchase when it would push AP past the game cap, but reaching the cap
			// exactly is allowed. For example, against a max of 999 with paid_ap 100, ap 899
			// proceeds and ap 900 is refused.
			if ((App.core.playerVO.ap + App.core.gameInfoVO.paid_ap) > App.core.gameInfoVO.max_ap)
			{
				var maxAp = App.core.gameInfoVO.max_ap;
				ShortMessage.Show("APの上限" + maxAp + "を超えてしまうため回復できません。");
				return;
			}

			var paidAp = App.core.gameInfoVO.paid_ap;
			var paidPower = App.core.gameInfoVO.paid_ap_power;
			var message = "ジェム" + paidPower + "個を消費して" + "\n"
						  + "AP" + paidAp + "を回復しますか？";
			var dialog = YesNoDialog.Build(
				"確認",
				message,
				() =>
				{
					// The completion message comes only from BuyAP's callback; choosing No does
					// nothing because its action is null.
					App.proxy.paymentShopProxy.BuyAP(() =>
					{
						ShortMessage.Show("AP回復完了");
					});
				},
				null,
				"決定",
				"戻る");
			DialogManager.Open(dialog);
		}


		public void SetTitleText(string titleText, string subTitleText)
		{
			this._titleText.text = titleText;

			//1文字ずつスペース入れで縦並びにするための処理
			var subTitle = string.Empty;
			foreach (var value in subTitleText)
			{
				// For example, "AB" becomes "A B " with a trailing space, and an empty subtitle
				// yields an empty string.
				subTitle = subTitle + value + " ";
			}

			this._subTitleText.text = subTitle;
		}


		public void OnClickProfileButton()
		{
			// Opens nothing while any object sits under _behindHeaderParent.
			if (ScreenManager.instance._behindHeaderParent.transform.childCount > 0)
			{
				return;
			}

			// These callbacks let the profile dialog refresh this header after the player changes
			// name, icon or title; the name is written into _titleText.
			Action changeName = () =>
			{
				this._titleText.text = App.core.playerVO.name;
			};

			Action changeIcon = () =>
			{
				this._profileFaceIcon.Initialize(App.core.playerVO, true);
			};

            Action changeTitle = () =>
            {
                _titleBadge.SetActive(ShownData.HasNotShownTitle());
                Debug.Log(ShownData.HasNotShownTitle());
            };

            var dialog = Instantiate(this._profileDialogPrefab).GetComponent<ProfileDialog>();
			dialog.Initialize(changeName, changeIcon, changeTitle);
			DialogManager.Open(dialog);
		}


		public void OnClickPowerButton()
		{
			var dialog = Instantiate(this._powerDialogPrefab).GetComponent<PowerDialog>();
			dialog.Initialize();
			DialogManager.Open(dialog);
		}


		public void OnClickPaymentShopButton()
		{
			if (!App.core.playerVO.clearTutorialStory)
			{
				ShowLockMessage();
				return;
			}

			Action openPaymentShopDialog = () =>
			{
				App.proxy.paymentShopProxy.Load(list =>
				{
					var dialog = Instantiate(this._chargeShopDialogPrefab).GetComponent<Scenes.ChargeShop.ChargeShopDialog>();
					dialog.Initialize(list);
					DialogManager.Open(dialog);
				});
			};

			// When ageType is -1, the age selection dialog opens first and opens the shop from its
			// callback; otherwise the shop opens directly. In both cases the shop dialog appears
			// only after paymentShopProxy.Load delivers its list.
			var info = SavableSingleton<AgeVerification>.Instance;
			if (info.ageType == -1)
			{
				var select = Instantiate(this._selectAgeDialogPrefab).GetComponent<AgeSelectDialog>();
				select.Initialize(() =>
				{
					openPaymentShopDialog();
				});
				DialogManager.Open(select);
				return;
			}

			openPaymentShopDialog();
		}


		public void OnClickRaidHelpButton()
		{
			if (!App.core.playerVO.clearTutorialStory)
			{
				ShowLockMessage();
				return;
			}

			// The header button passes an empty quest code.
			this.OpenRaidMatchingListScreen(string.Empty);
		}


		public void OpenRaidMatchingListScreen(string questCode)
		{
			var screen = Instantiate(this._raidListScreenPrefab).GetComponent<RaidMatchingListScreen>();
			screen.Initialize(questCode);
			ScreenManager.Open(screen, false);
		}


		public void OnClickGoHomeButton()
		{
			if (!App.core.playerVO.clearTutorialStory)
			{
				ShowLockMessage();
				return;
			}

			App.LoadDefaultScene();
		}


		public void OnClickChatButton()
		{
			OnClickChatButton(1f);
		}


		public void OnClickChatButton(float alpha)
		{
			if (!App.core.playerVO.clearTutorialStory)
			{
				ShowLockMessage();
				return;
			}

			// The alpha is applied on every click, including a click that closes the window.
			_chatWindow.GetComponent<CanvasGroup>().alpha = alpha;
			if (this._chatWindow.IsOpened)
			{
				this._chatWindow.Close();
			}
			else
			{
				this._chatWindow.Open();
			}
		}


		public void CloseChatWindow()
		{
			if (this._chatWindow.IsOpened)
			{
				this._chatWindow.Close();
			}
		}


		public void OnClickMenuButton()
		{
			if (!App.core.playerVO.clearTutorialStory)
			{
				ShowLockMessage();
				return;
			}

			var dialog = Instantiate(this._shortcutDialogPrefab).GetComponent<ShortcutDialog>();
			dialog.Initialize();
			DialogManager.Open(dialog);
		}


		public void ShowReturnButton(Action onClickReturnButton = null)
		{
			this._returnButton.gameObject.SetActive(true);
			this._profileFaceIcon.transform.parent.gameObject.SetActive(false);
			this._forceRankingBanner.gameObject.SetActive(false);

			// Without a callback the existing listeners stay bound, so the button keeps its
			// previous action.
			if (onClickReturnButton != null)
			{
				this._returnButton.onClick.RemoveAllListeners();
				this._returnButton.onClick.AddListener(() =>
				{
					onClickReturnButton();
				});
			}
		}


		public void HideReturnButton()
		{
			this._returnButton.gameObject.SetActive(false);
			this._profileFaceIcon.transform.parent.gameObject.SetActive(true);
			this._forceRankingBanner.UpdateBy(App.core.playerVO);
			this._forceRankingBanner.gameObject.SetActive(true);
		}


		public void SetOnClickReturnButton(Action onClickReturnButton)
		{
			// With a null callback or in the Home scene, the result depends on whether any screen
			// is open. If one is open, the button shows, with the callback bound only when it is
			// not null; if none is open, the button hides and the callback is dropped. Any other
			// scene shows the button bound to the callback.
			if (onClickReturnButton == null || SceneLoader.Instance.currentSceneName == "Home")
			{
				if (ScreenManager.isOpenAnyScreen)
				{
					this.ShowReturnButton(onClickReturnButton);
				}
				else
				{
					this.HideReturnButton();
				}
			}
			else
			{
				this.ShowReturnButton();
				// ShowReturnButton was called without the callback, so the listeners are replaced
				// here instead.
				this._returnButton.onClick.RemoveAllListeners();
				this._returnButton.onClick.AddListener(() =>
				{
					onClickReturnButton();
				});
			}
		}


		public void OnClickReturnButton()
		{
			// Shows the lock message before the tutorial story is cleared; after that this method
			// does nothing.
			if (!App.core.playerVO.clearTutorialStory)
			{
				ShowLockMessage();
			}
		}


		public void UpdateTutorialButtonActive(string sceneName)
		{
			_tutorialButtonGO.SetActive(App.core.playerVO.HasAnyShownTutorial(sceneName));	
		}


		public void OnClickTutorialButton()
		{
			DialogManager.Open(TutorialListDialog.Build(SceneLoader.Instance.currentSceneName));
		}


		private void ShowLockMessage()
		{
			ShortMessage.Show("今は先を急ぎましょう！");
		}


		public void InvokeOnClickReturnButton()
		{
			// Runs whatever listeners the return button currently has, as if it had been clicked.
			this._returnButton.onClick.Invoke();
		}


		public void UpdateProfileRank()
		{
			this._profileFaceIcon.UpdateRank(App.core.playerVO.rank, App.core.playerVO.current_rank_exp);
		}


		/// <summary>
		/// APが上限未満の間、1秒毎にAPを更新する
		/// </summary>
		private void SubscribeApRecovering()
		{
			var recoverySec = 1;
			var timespan = TimeSpan.FromSeconds(recoverySec);

			// The cap check runs on each one-second tick, so UpdateAp is skipped while AP is full.
			// The timer itself keeps running until Dispose.
			var subs = Observable
				.Interval(timespan)
				.Where(_ => !App.core.playerVO.IsMaxAp())
				.Subscribe(_ =>
				{
					App.core.playerVO.UpdateAp();
				});
			_subscriptions.Add(subs);
		}
	}
}
