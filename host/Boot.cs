// Plays the part of Unity's scene loading for the first scene, "Initialize": builds its objects
// with the client's real classes and sets the [SerializeField] references that the boot path
// dereferences, as the engine would from the scene, then activates them (Awake, OnEnable).
using System.Reflection;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.UI;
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
			Set(app, "_loadMasterMethod", App.LoadMasterMethod.FromServer);
			var uiAssets = Child(appGO, "UITextureAssets").AddComponent<UITextureAssets>();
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
			var globalMenuGO = Child(mainCanvasGO, "GlobalMenu");
			var globalMenu = globalMenuGO.AddComponent<GlobalMenu>();
			var headerGO = Child(globalMenuGO, "Header");
			var faceGO = Child(headerGO, "ProfileFaceIcon");
			var face = faceGO.AddComponent<ProfileFaceIcon>();
			Set(face, "_unitIcon", Child(faceGO, "UnitIcon").AddComponent<SimpleUnitIcon>());
			Set(face, "_frameImage", Child(faceGO, "Frame").AddComponent<RawImage>());
			Set(globalMenu, "_profileFaceIcon", face);
			Set(globalMenu, "_titleBadge", Child(headerGO, "TitleBadge"));
			var bannerGO = Child(headerGO, "ForceRankingBanner");
			var banner = bannerGO.AddComponent<ForceRankingBanner>();
			var forceIconGO = Child(bannerGO, "ForceIcon");
			Set(forceIconGO.AddComponent<ForceIcon>(), "_image", forceIconGO.AddComponent<RawImage>());
			Set(banner, "_forceIcon", forceIconGO.GetComponent<ForceIcon>());
			Set(banner, "_goldDecoration", Child(bannerGO, "GoldDecoration"));
			var pointGO = Child(bannerGO, "PointNumber");
			pointGO.AddComponent<RectTransform>();
			Set(banner, "_pointNumber", pointGO.AddComponent<ImageNum>());
			Set(banner, "_rankText", Child(bannerGO, "RankText").AddComponent<Text>());
			Set(banner, "_rankPostfixText", Child(bannerGO, "RankPostfixText").AddComponent<Text>());
			Set(globalMenu, "_forceRankingBanner", banner);
			var chatGO = Child(globalMenuGO, "ChatWindow");
			var chat = chatGO.AddComponent<ChatWindow>();
			Set(chat, "_messageListPrefab", Prefab<MessageList>("MessageList"));
			Set(chat, "_messageListContaier", Child(chatGO, "MessageListContainer"));
			Set(chat, "_sendButton", Child(chatGO, "SendButton").AddComponent<MyButton>());
			Set(chat, "_stampButton", Child(chatGO, "StampButton").AddComponent<MyButton>());
			Set(chat, "_input", Child(chatGO, "Input").AddComponent<InputField>());
			Set(globalMenu, "_chatWindow", chat);
			Set(globalMenu, "_manaText", Child(headerGO, "ManaText").AddComponent<Text>());
			Set(globalMenu, "_gemText", Child(headerGO, "GemText").AddComponent<Text>());
			Set(globalMenu, "_apText", Child(headerGO, "ApText").AddComponent<Text>());
			Set(globalMenu, "_homeGO", Child(headerGO, "Home"));
			Set(globalMenu, "_raidHelpAnimator", Child(headerGO, "RaidHelp").AddComponent<Animator>());
			Child(sceneLoaderGO, "MenuCamera").AddComponent<Camera>();
			Child(sceneLoaderGO, "OverlayCanvas").AddComponent<Canvas>();
			var blackOutGO = Child(sceneLoaderGO, "BlackOutInLayer");
			blackOutGO.AddComponent<CanvasGroup>();
			blackOutGO.AddComponent<BlackOutInLayer>();
			blackOutGO.SetActive(false);

			var soundGO = Child(appGO, "SoundManager");
			soundGO.tag = "SoundManager";
			soundGO.AddComponent<SoundManager>();
			Child(soundGO, "BGM").AddComponent<BGMPlayer>();

			var canvasModalGO = Child(appGO, "CanvasModal");
			var canvasModal = canvasModalGO.AddComponent<CanvasModal>();
			Set(canvasModal, "_invisibleGraphic", canvasModalGO.AddComponent<InvisibleGraphic>());
			var webViewGO = Child(appGO, "WebViewManager");
			Set(webViewGO.AddComponent<WebViewManager>(), "container", Child(webViewGO, "Container"));
			Child(appGO, "RateBoxManager").AddComponent<RateBoxManager>();
			Child(appGO, "AssetBundleManager").AddComponent<AssetBundleManager>();
			Child(appGO, "SnsPushNotifier").AddComponent<SnsPushNotifier>();

			appGO.SetActive(true);
			var canvasGO = new GameObject("Canvas");
			canvasGO.AddComponent<Canvas>();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			Child(canvasGO, "Initialize").AddComponent<InitializeSceneController>();
			return app;
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// A blank prefab (an asset, outside the scene) carrying the component T.
		static GameObject Prefab<T>(string name) where T : Component
		{
			return ((T)Resources.Load(name, typeof(T))).gameObject;
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}
	}
}
