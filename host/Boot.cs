// Plays the part of Unity's scene loading for the first scene, "Initialize": builds its objects
// with the client's real classes, among them those kept under App that the client finds later by
// name or by FindObjectOfType (dialogs, toast, story, quest and tutorial players, sound players,
// billing, the screen layers, the chat window and balloon), and sets the [SerializeField]
// references that the client's code dereferences, as the engine would from the scene, then
// activates them (Awake, OnEnable).
using System.Collections.Generic;
using System.Reflection;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Core.Tutorial;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.UI;
using Prime31;
using Scenes.Matching;
using Scenes.Matching.Battle;
using Scenes.Shared;
using Scenes.Shared.Icon;
using Shared;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static class Boot
	{
		/// Builds the Initialize scene and returns its App.
		public static App BuildInitializeScene()
		{
			var appGO = new GameObject("App");
			appGO.SetActive(false);
			var app = appGO.AddComponent<App>();
			// Set writes the private field by reflection; the enum value is boxed and stored as
			// is, which makes App load its master data from the server.
			Set(app, "_loadMasterMethod", App.LoadMasterMethod.FromServer);
			var uiAssets = Child(appGO, "UITextureAssets").AddComponent<UITextureAssets>();
			// Ten slots indexed by digit, so defaultNums[7] holds the sprite loaded as "num_7"; a
			// resource that is missing leaves its slot null, because Resources.Load returns null
			// and the cast keeps it.
			uiAssets.defaultNums = new Sprite[10];
			for (var i = 0; i < 10; i++) uiAssets.defaultNums[i] = (Sprite)Resources.Load("num_" + i, typeof(Sprite));
			Set(app, "_uiAssets", uiAssets);

			var sceneLoaderGO = Child(appGO, "SceneLoader");
			sceneLoaderGO.AddComponent<SceneLoader>();
			var modalGO = Child(sceneLoaderGO, "HTTPConnectionModal");
			var modal = modalGO.AddComponent<HTTPConnectionModal>();
			Set(modal, "_canvasGroup", modalGO.AddComponent<CanvasGroup>());
			Set(modal, "_textTips", Child(modalGO, "TextTips"));
			Set(modal, "_imageTips", Child(modalGO, "ImageTips"));
			Set(modal, "_loadingIcon", Child(modalGO, "LoadingIcon"));
			Set(modal, "_backgroundImage", Child(modalGO, "Background").AddComponent<RawImage>());
			modalGO.SetActive(false);
			var mainCanvasGO = Child(sceneLoaderGO, "MainCanvas");
			mainCanvasGO.AddComponent<Canvas>();
			Child(mainCanvasGO, "MainContent");
			// The screens' layers lie behind and in front of the global menu with its header.
			var screens = Child(mainCanvasGO, "ScreenManager").AddComponent<ScreenManager>();
			// Sibling order decides drawing order on a Canvas: this parent is created before
			// GlobalMenu, so screens placed under it are drawn behind the header.
			screens._behindHeaderParent = Child(mainCanvasGO, "BehindHeaderScreens").transform;
			var globalMenuGO = Child(mainCanvasGO, "GlobalMenu");
			var globalMenu = globalMenuGO.AddComponent<GlobalMenu>();
			var headerGO = Child(globalMenuGO, "Header");
			// The face icon sits on the profile button, which the return button takes the place of.
			var faceGO = Child(Child(headerGO, "ProfileButton"), "ProfileFaceIcon");
			var face = faceGO.AddComponent<ProfileFaceIcon>();
			Set(face, "_unitIcon", Child(faceGO, "UnitIcon").AddComponent<SimpleUnitIcon>());
			Set(face, "_frameImage", Child(faceGO, "Frame").AddComponent<RawImage>());
			Set(globalMenu, "_profileFaceIcon", face);
			Set(globalMenu, "_titleBadge", Child(headerGO, "TitleBadge"));
			var bannerGO = Child(headerGO, "ForceRankingBanner");
			var banner = bannerGO.AddComponent<ForceRankingBanner>();
			Set(banner, "_forceIcon", BuildForceIcon(bannerGO));
			Set(banner, "_goldDecoration", Child(bannerGO, "GoldDecoration"));
			var pointGO = Child(bannerGO, "PointNumber");
			// The RectTransform is added before ImageNum, so ImageNum sits on a UI transform and
			// not on the plain Transform that a new GameObject starts with.
			pointGO.AddComponent<RectTransform>();
			Set(banner, "_pointNumber", pointGO.AddComponent<ImageNum>());
			Set(banner, "_rankText", Child(bannerGO, "RankText").AddComponent<Text>());
			Set(banner, "_rankPostfixText", Child(bannerGO, "RankPostfixText").AddComponent<Text>());
			Set(globalMenu, "_forceRankingBanner", banner);
			// The chat window is built under GlobalMenu; its balloon is made next and handed to it
			// through the field "_chatBaloon", spelt as the ChatWindow class has it.
			var chat = BuildChatWindow(globalMenuGO);
			var balloonGO = Child(globalMenuGO, "ChatBalloon");
			balloonGO.AddComponent<CanvasGroup>();
			var balloon = balloonGO.AddComponent<ChatBalloon>();
			var containerGO = Child(balloonGO, "Container");
			Set(balloon, "_container", containerGO);
			Set(balloon, "_textField", Child(containerGO, "Text").AddComponent<Text>());
			Set(balloon, "_badge", Child(balloonGO, "Badge"));
			Set(chat, "_chatBaloon", balloon);
			Set(globalMenu, "_chatWindow", chat);
			Set(globalMenu, "_manaText", Child(headerGO, "ManaText").AddComponent<Text>());
			Set(globalMenu, "_gemText", Child(headerGO, "GemText").AddComponent<Text>());
			Set(globalMenu, "_apText", Child(headerGO, "ApText").AddComponent<Text>());
			Set(globalMenu, "_homeGO", Child(headerGO, "Home"));
			Set(globalMenu, "_raidHelpAnimator", Child(headerGO, "RaidHelp").AddComponent<Animator>());
			Set(globalMenu, "_returnButton", Child(headerGO, "ReturnButton").AddComponent<Button>());
			Set(globalMenu, "_titleText", Child(headerGO, "Title").AddComponent<Text>());
			Set(globalMenu, "_subTitleText", Child(headerGO, "SubTitle").AddComponent<Text>());
			Set(globalMenu, "_tutorialButtonGO", Child(headerGO, "TutorialButton"));
			// This parent is created after GlobalMenu and so becomes a later sibling, which puts
			// its screens in front of the header; moving this line above GlobalMenu would put them
			// behind it.
			screens._infrontHeaderParent = Child(mainCanvasGO, "InfrontHeaderScreens").transform;
			Child(sceneLoaderGO, "MenuCamera").AddComponent<Camera>();
			Child(sceneLoaderGO, "OverlayCanvas").AddComponent<Canvas>();
			var blackOutGO = Child(sceneLoaderGO, "BlackOutInLayer");
			blackOutGO.AddComponent<CanvasGroup>();
			blackOutGO.AddComponent<BlackOutInLayer>();
			// The fade layer is built with its CanvasGroup and then switched off, so it starts
			// hidden and its OnEnable waits until something activates it.
			blackOutGO.SetActive(false);
			var battleTipsGO = Child(sceneLoaderGO, "BattleLoadTips");
			// Switching this object off before its component is added keeps it inactive even after
			// the App root is activated.
			battleTipsGO.SetActive(false);
			battleTipsGO.AddComponent<BattleLoadTipsControl>();

			var soundGO = Child(appGO, "SoundManager");
			// Unity throws when a tag is assigned that is not defined among the project's tags, so
			// "SoundManager" must be defined there.
			soundGO.tag = "SoundManager";
			var soundManager = soundGO.AddComponent<SoundManager>();
			var seContainer = soundGO.AddComponent<SharedSEContainer>();
			// Each kind names both a field and an asset: "decide" sets the field "_decideSE" to
			// SE("se_decide"), so ten fields are filled from ten assets.
			foreach (var kind in new[] { "decide", "cancel", "select", "error", "lock", "slide", "page", "stamp", "catch", "release" })
				Set(seContainer, "_" + kind + "SE", SE("se_" + kind));
			Set(soundManager, "_seContainer", seContainer);
			Child(soundGO, "BGM").AddComponent<BGMPlayer>();
			Child(soundGO, "SE").AddComponent<SEPlayer>();
			Child(soundGO, "Voice").AddComponent<VoicePlayer>();
			Child(soundGO, "Jingle").AddComponent<JinglePlayer>();

			var canvasModalGO = Child(appGO, "CanvasModal");
			var canvasModal = canvasModalGO.AddComponent<CanvasModal>();
			Set(canvasModal, "_invisibleGraphic", canvasModalGO.AddComponent<InvisibleGraphic>());
			var webViewGO = Child(appGO, "WebViewManager");
			// WebViewManager's field is called "container", with no underscore; Set matches field
			// names exactly.
			Set(webViewGO.AddComponent<WebViewManager>(), "container", Child(webViewGO, "Container"));
			Child(appGO, "RateBoxManager").AddComponent<RateBoxManager>();
			Child(appGO, "AssetBundleManager").AddComponent<AssetBundleManager>();
			Child(appGO, "SnsPushNotifier").AddComponent<SnsPushNotifier>();
			var billingGO = Child(appGO, "InAppBilling");
			// The billing object is switched off before its three components are added, so they do
			// not wake when App does.
			billingGO.SetActive(false);
			billingGO.AddComponent<VersionChecker>();
			billingGO.AddComponent<PaymentChecker>();
			billingGO.AddComponent<AppIABEventListener>();
			BuildStoryManager(appGO);
			var questGO = Child(appGO, "QuestPlayer");
			questGO.AddComponent<Image>();
			questGO.AddComponent<QuestPlayer>();
			BuildTutorialPlayer(appGO);
			BuildDialogManager(appGO);
			BuildShortMessage(appGO);

			// Activating the root runs Awake and OnEnable on every component beneath it whose own
			// object is active; the objects switched off above (the modal, fade layer, tips,
			// billing and the prefab holders) stay dormant.
			appGO.SetActive(true);
			// The Canvas and EventSystem are created outside App and active from the start, so
			// each component's Awake runs as soon as it is added.
			var canvasGO = new GameObject("Canvas");
			canvasGO.AddComponent<Canvas>();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			// The scene controller is added last, so its Awake runs after App and the components
			// under it have already woken.
			Child(canvasGO, "Initialize").AddComponent<InitializeSceneController>();
			return app;
		}

		/// StoryManager and its StoryPlayer, with what their reset (ForceStopStory, on the way back
		/// to the title), the player's Awake and its narrated and spoken lines and log dereference.
		static void BuildStoryManager(GameObject appGO)
		{
			var storyGO = Child(appGO, "StoryManager");
			storyGO.AddComponent<CanvasGroup>();
			var story = storyGO.AddComponent<StoryManager>();
			Set(story, "_backgroundPanelGO", Child(storyGO, "BackgroundPanel"));
			// The Button is added, but the field receives the GameObject that holds it.
			Set(story, "_skipButtonGO", Child(storyGO, "SkipButton").AddComponent<Button>().gameObject);
			Set(story, "_blackPanel", Child(storyGO, "BlackPanel").AddComponent<Image>());
			var playerGO = Child(storyGO, "StoryPlayer");
			var player = playerGO.AddComponent<StoryPlayer>();
			// Each name serves both as the child's name and as the StoryPlayer field that receives
			// the module, so "_bossSpeechModule" becomes a child of that name stored in the field
			// of that name.
			foreach (var side in new[] { "_leftSpeechModule", "_centerSpeechModule", "_rightSpeechModule", "_bossSpeechModule" })
			{
				var speechGO = Child(playerGO, side);
				var speech = speechGO.AddComponent<SpeechModule>();
				Set(speech, "_characterStoryFaceParent", Child(speechGO, "FaceParent").AddComponent<RectTransform>());
				Set(speech, "_animator", speechGO.AddComponent<Animator>());
				Set(speech, "_nameText", Child(speechGO, "Name").AddComponent<Text>());
				Set(speech, "_serifText", Child(speechGO, "Serif").AddComponent<Text>());
				Set(speech, "_arrow", Child(speechGO, "Arrow"));
				Set(player, side, speech);
			}
			// For "_scenarioText" this fills "_scenarioTextAnimator" from a child called
			// "_scenarioText" and "_scenarioTextText" from a child called "_scenarioTextText".
			foreach (var part in new[] { "_scenarioText", "_characterDescription", "_stageDescription" })
			{
				Set(player, part + "Animator", Child(playerGO, part).AddComponent<Animator>());
				Set(player, part + "Text", Child(playerGO, part + "Text").AddComponent<Text>());
			}
			Set(player, "_characterDescriptionNameText", Child(playerGO, "CharacterDescriptionName").AddComponent<Text>());
			Set(player, "_characterDescriptionStoryFaceParent", Child(playerGO, "CharacterDescriptionFace").transform);
			Set(player, "_stageDescriptionNameText", Child(playerGO, "StageDescriptionName").AddComponent<Text>());
			Set(player, "_bgParentRT", Child(playerGO, "BgParent").AddComponent<RectTransform>());
			Set(player, "_backGroundParent", Child(playerGO, "BackGround").transform);
			Set(player, "_prevBackGroundParent", Child(playerGO, "PrevBackGround").transform);
			// The effect panels lie outside the StoryManager object, which its Dispose deactivates
			// before the player's reset looks for their "Monochrome" images among active objects.
			foreach (var panel in new[] { "_effectPanel", "_frontEffectPanel" })
			{
				// The object names join the prefix and the field, for example "Story_effectPanel",
				// and the objects sit directly under App.
				var panelGO = Child(appGO, "Story" + panel);
				Child(panelGO, "Monochrome").AddComponent<Image>();
				Set(player, panel, panelGO);
			}
			var poemSkipGO = Child(playerGO, "PoemSkipButton");
			// The RectTransform comes before the Animator, as at the banner's point number.
			poemSkipGO.AddComponent<RectTransform>();
			Set(player, "_poemSkipButtonAnimator", poemSkipGO.AddComponent<Animator>());
			Set(player, "_battleFadeImage", Child(playerGO, "BattleFade").AddComponent<FadeImage>());
			// The log window (closed) with its list, and the list item prefab, inactive like the dialog prefabs.
			var logGO = Child(playerGO, "Log");
			logGO.SetActive(false);
			Set(player, "_logGO", logGO);
			Set(player, "_logList", Child(logGO, "LogList"));
			var logItemGO = Child(playerGO, "LogItem");
			// The item template is switched off so it stays out of view and its LogItem does not
			// wake; StoryPlayer gets the GameObject and not the component.
			logItemGO.SetActive(false);
			var logItem = logItemGO.AddComponent<LogItem>();
			Set(logItem, "_nameText", Child(logItemGO, "Name").AddComponent<Text>());
			Set(logItem, "_mainText", Child(logItemGO, "Main").AddComponent<Text>());
			Set(player, "_logListItemPrefab", logItemGO);
			var skipGO = Child(playerGO, "SkipButton");
			var logOpenGO = Child(playerGO, "LogOpenButton");
			Set(player, "_skipButton", skipGO);
			Set(player, "_logOpenButton", logOpenGO);
			// The list holds the same two objects that the single fields above hold.
			Set(player, "_buttonGroup", new List<GameObject> { skipGO, logOpenGO });
			Set(player, "_battleStartSE", SE("se_battle_start"));
			Set(story, "_storyPlayer", player);
		}

		/// The global menu's chat window with what its Awake, Open, Close and a private message's
		/// personal tab dereference; its prefabs lie in an inactive holder.
		static ChatWindow BuildChatWindow(GameObject globalMenuGO)
		{
			var chatGO = Child(globalMenuGO, "ChatWindow");
			chatGO.AddComponent<CanvasGroup>();
			var chat = chatGO.AddComponent<ChatWindow>();
			var modalGO = Child(chatGO, "Modal");
			// The chat modal and content start switched off, so the window is built closed.
			modalGO.SetActive(false);
			Set(chat, "_modalGO", modalGO);
			var contentGO = Child(chatGO, "ChatContent");
			contentGO.SetActive(false);
			Set(chat, "_mainContentRt", contentGO.AddComponent<RectTransform>());
			var prefabs = Child(chatGO, "Prefabs");
			// Template objects under this inactive holder never wake themselves; only the message
			// list container and the tab container live under the real content.
			prefabs.SetActive(false);

			var listGO = Child(prefabs, "MessageList");
			Set(listGO.AddComponent<MessageList>(), "_contentRT", Child(listGO, "Content").AddComponent<RectTransform>());
			Set(chat, "_messageListPrefab", listGO);
			var listsGO = Child(contentGO, "MessageListContainer");
			listsGO.AddComponent<RectTransform>();
			// "_messageListContaier" is spelt as the ChatWindow field is; correcting the string
			// would make Set fail.
			Set(chat, "_messageListContaier", listsGO);
			// The flags pick the parts: a message from another player (sender true) gets a Name
			// text, and a stamp message gets a StampIcon in place of the Content text, so
			// OtherStampMessage has Name and Stamp and MyMessage has only Content.
			Set(chat, "_myMessageListItemPrefab", MessageItem(prefabs, "MyMessage", false, false));
			Set(chat, "_otherMessageListItemPrefab", MessageItem(prefabs, "OtherMessage", true, false));
			Set(chat, "_systemMessageListItemPrefab", MessageItem(prefabs, "SystemMessage", false, false));
			Set(chat, "_myStampMessageListItemPrefab", MessageItem(prefabs, "MyStampMessage", false, true));
			Set(chat, "_otherStampMessageListItemPrefab", MessageItem(prefabs, "OtherStampMessage", true, true));

			var tabGO = Child(prefabs, "PersonalTab");
			var tab = tabGO.AddComponent<PersonalTab>();
			Set(tab, "_faceIcon", Child(tabGO, "FaceIcon").AddComponent<RawImage>());
			Set(tab, "_playerNameText", Child(tabGO, "Name").AddComponent<Text>());
			Set(tab, "_messageText", Child(tabGO, "Message").AddComponent<Text>());
			var badgeGO = Child(tabGO, "Badge");
			// A new personal tab starts with its badge hidden.
			badgeGO.SetActive(false);
			Set(tab, "_badge", badgeGO);
			Set(chat, "_personalTabPrefab", tabGO);
			Set(chat, "_tabContainer", Child(contentGO, "TabContainer").AddComponent<ToggleGroup>());

			// This is a second ForceIcon, separate from the banner's, under the chat content.
			Set(chat, "_forceIcon", BuildForceIcon(contentGO));
			Set(chat, "_clanInfo", Child(contentGO, "ClanInfo").AddComponent<ClanInfo>());
			Set(chat, "_sendButton", Child(contentGO, "SendButton").AddComponent<MyButton>());
			Set(chat, "_stampButton", Child(contentGO, "StampButton").AddComponent<MyButton>());
			Set(chat, "_input", Child(contentGO, "Input").AddComponent<InputField>());
			var stampGO = Child(contentGO, "StampModule");
			var stamp = stampGO.AddComponent<StampModule>();
			Set(stamp, "_stampListParent", Child(stampGO, "StampList").transform);
			Set(stamp, "_stampScrollView", Child(stampGO, "ScrollView").AddComponent<ScrollRect>());
			Set(stamp, "_balloonMove", Child(stampGO, "Balloon").AddComponent<BalloonMove>());
			Set(chat, "_stampModule", stamp);

			return chat;
		}

		/// A force's icon with the image it sets.
		static ForceIcon BuildForceIcon(GameObject parent)
		{
			var go = Child(parent, "ForceIcon");
			var icon = go.AddComponent<ForceIcon>();
			// The RawImage sits on the icon's own object, not on a child.
			Set(icon, "_image", go.AddComponent<RawImage>());
			return icon;
		}

		/// A message list item prefab with what it shows: the sender's name, and the text or the stamp.
		static GameObject MessageItem(GameObject prefabs, string name, bool sender, bool stamp)
		{
			var go = Child(prefabs, name);
			var item = go.AddComponent<MessageListItem>();
			// Exactly one of _stampIcon and _contentText is set for each item; _playerName is set
			// only when sender is true.
			if (sender) Set(item, "_playerName", Child(go, "Name").AddComponent<Text>());
			if (stamp) Set(item, "_stampIcon", Child(go, "Stamp").AddComponent<StampIcon>());
			else Set(item, "_contentText", Child(go, "Content").AddComponent<Text>());
			return go;
		}

		/// The tutorial player (found by FindObjectOfType) with what its forced stop dereferences.
		static void BuildTutorialPlayer(GameObject appGO)
		{
			var tutorialGO = Child(appGO, "TutorialPlayer");
			var tutorial = tutorialGO.AddComponent<TutorialPlayer>();
			Set(tutorial, "_dialogGO", Child(tutorialGO, "Dialog"));
			Set(tutorial, "_prefabParent", Child(tutorialGO, "PrefabParent").transform);
			var modalGO = Child(tutorialGO, "TutorialModal");
			var modal = modalGO.AddComponent<TutorialModalManager>();
			Set(modal, "_tutorialModalTr", Child(modalGO, "Overlay").transform);
			Set(tutorial, "_modalManager", modal);
		}

		/// The DialogManager (found by FindObjectOfType) with the prefabs of the confirm and yes/no
		/// dialogs and of the backdrop, each with the fields that its Build and Open set.
		static void BuildDialogManager(GameObject appGO)
		{
			var prefabs = Child(appGO, "DialogPrefabs");
			// The holder is switched off, so the dialog and backdrop templates below never wake on
			// their own; DialogManager receives their GameObjects.
			prefabs.SetActive(false);

			var confirm = Dialog<ConfirmDialog>(prefabs, "ConfirmDialog");
			Set(confirm, "_titleText", Child(confirm.gameObject, "Title").AddComponent<Text>());
			Set(confirm, "_mainText", Child(confirm.gameObject, "Main").AddComponent<Text>());
			Set(confirm, "_confirmButton", Child(confirm.gameObject, "Confirm").AddComponent<Button>());
			Set(confirm, "_confirmButtonLabel", Child(confirm.gameObject, "ConfirmLabel").AddComponent<Text>());

			var yesNo = Dialog<YesNoDialog>(prefabs, "YesNoDialog");
			Set(yesNo, "_titleText", Child(yesNo.gameObject, "Title").AddComponent<Text>());
			Set(yesNo, "_mainText", Child(yesNo.gameObject, "Main").AddComponent<Text>());
			// For "_yes" this creates a child "_yes" with an Animator and a Button, stored in
			// "_yesButton", and a child "Label" whose Text goes in "_yesButtonLabel".
			foreach (var button in new[] { "_yes", "_no" })
			{
				var buttonGO = Child(yesNo.gameObject, button);
				buttonGO.AddComponent<Animator>();
				Set(yesNo, button + "Button", buttonGO.AddComponent<Button>());
				Set(yesNo, button + "ButtonLabel", Child(buttonGO, "Label").AddComponent<Text>());
			}

			var modalGO = Child(prefabs, "DialogModal");
			modalGO.AddComponent<RectTransform>();
			modalGO.AddComponent<CanvasGroup>();
			var modal = modalGO.AddComponent<DialogModal>();
			// The four edges are RectTransforms named by their field names, for example a child
			// "_left" stored in the field "_left".
			foreach (var side in new[] { "_left", "_right", "_top", "_bottom" })
				Set(modal, side, Child(modalGO, side).AddComponent<RectTransform>());
			Set(modal, "_button", Child(modalGO, "Button").AddComponent<Button>());

			var manager = Child(appGO, "DialogManager").AddComponent<DialogManager>();
			Set(manager, "_confirmDialogPrefab", confirm.gameObject);
			Set(manager, "_yesNoDialogPrefab", yesNo.gameObject);
			Set(manager, "_modalPrefab", modalGO);
		}

		/// A dialog prefab: its first child is the frame whose size the backdrop leaves open.
		static T Dialog<T>(GameObject prefabs, string name) where T : DialogBase
		{
			var go = Child(prefabs, name);
			go.AddComponent<RectTransform>();
			go.AddComponent<Animator>();
			// Frame must be the first Child call on this object so that it sits at sibling index
			// 0; adding another child before it would change which child is first.
			Child(go, "Frame").AddComponent<RectTransform>();
			// The dialog component is added last, after its RectTransform, Animator and Frame.
			return go.AddComponent<T>();
		}

		/// The toast (found by FindObjectOfType), with the sound effect it plays.
		static void BuildShortMessage(GameObject appGO)
		{
			var messageGO = Child(appGO, "ShortMessage");
			var message = messageGO.AddComponent<ShortMessage>();
			var animGO = Child(messageGO, "Anim");
			Set(message, "_animator", animGO.AddComponent<Animator>());
			Set(message, "_text", Child(animGO, "Text").AddComponent<Text>());
			Set(message, "_se", SE("se_short_message"));
		}

		/// A sound effect prefab (an asset): its SEData with a blank clip of the same name.
		static SEData SE(string name)
		{
			// The SEData is modified in memory after loading; if no SEData asset has this name,
			// the cast yields null and the Set on the next line throws.
			var se = (SEData)Resources.Load(name, typeof(SEData));
			// The clip is loaded under the same name as the SEData but as an AudioClip.
			Set(se, "_audioClip", Resources.Load(name, typeof(AudioClip)));
			Set(se, "_polyphony", 1);
			Set(se, "_priority", 1);
			return se;
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			// Passing false keeps the child's local position, rotation and scale at their defaults
			// instead of offsetting them against the parent's world position; the child also
			// inherits the parent's inactive state.
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static void Set(object target, string field, object value)
		{
			FieldInfo found = null;
			// The search climbs from the runtime type through its base types, because DeclaredOnly
			// makes GetField look at one type at a time and base-class private fields cannot be
			// found otherwise; the most-derived declaration wins. If no type declares the name,
			// type becomes null past object and the next GetField throws NullReferenceException.
			for (var type = target.GetType(); found == null; type = type.BaseType)
				found = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			// SetValue throws if the value cannot be stored in the field's type; ints and enums
			// are unboxed into their fields.
			found.SetValue(target, value);
		}
	}
}
