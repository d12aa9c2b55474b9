/*
 * A sound test screen. On entering, it clears its lists and rebuilds one SoundListItem per BGM, SE
 * and jingle name, each bound to the matching SoundManager player and to a ScrollRect for playing
 * rows. Every frame it reads the fade toggles and duration fields and pushes them into all list
 * rows and playing rows, so the current settings apply on the next click. Tab buttons show one of
 * the three groups, and the stop button stops the whole SoundManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	using Jalriren.Core;
	using Jalriren.LocalDebug;

	public class SoundTestSceneController : SceneControllerBase
	{
		[SerializeField] Toggle _fadeInToggle;
		[SerializeField] InputField _fadeInDurationInput;
		[SerializeField] Toggle _fadeOutToggle;
		[SerializeField] InputField _fadeOutDurationInput;

		[SerializeField] ScrollRect _bgmListScrollRect;
		[SerializeField] GameObject _bgmListItemPrefab;
		[SerializeField] ScrollRect _testPlayingBGMRect;

		[SerializeField] ScrollRect _seListScrollRect;
		[SerializeField] GameObject _seListItemPrefab;
		[SerializeField] ScrollRect _testPlayingSERect;

		[SerializeField] ScrollRect _jingleListScrollRect;
		[SerializeField] GameObject _jingleListItemPrefab;
		[SerializeField] ScrollRect _testPlayingJingleRect;

		[SerializeField] GameObject _bgmGroupGO;
		[SerializeField] GameObject _seGroupGO;
		[SerializeField] GameObject _jingleGroupGO;

		public override string sceneName { get { return "SoundTest"; } }
		/// <summary>
		/// bgm_none makes PlayBGM fade out any playing BGM over 0.2 seconds when this scene enters,
		/// and no track is loaded.
		/// </summary>
		public override string bgmName { get { return bgmNone; } }

		protected override void Awake()
		{
			base.Awake();

			// Dispose runs before CreateButtons, so each entry starts from emptied lists and
			// closed screens before rows are rebuilt.
			onBeforeEnter += () => {
				Dispose();
				CreateButtons();
			};
		}

		void CreateButtons()
		{
			foreach (string bgmName in BGMName.names)
			{
				SoundListItem go = Instantiate(_bgmListItemPrefab).GetComponent<SoundListItem>();
				// Each row receives its own player and the ScrollRect meant for that category's
				// playing rows.
				go.Initialize(SoundManager.Instance.bgmPlayer, string.Copy(bgmName), _testPlayingBGMRect);
				go.transform.SetParent(_bgmListScrollRect.content.transform, false);
			}

			foreach (string seName in SEName.names)
			{
				SoundListItem go = Instantiate(_seListItemPrefab).GetComponent<SoundListItem>();
				go.Initialize(SoundManager.Instance.sePlayer, string.Copy(seName), _testPlayingSERect);
				go.transform.SetParent(_seListScrollRect.content.transform, false);
			}

			foreach (string jingleName in JingleName.names)
			{
				SoundListItem go = Instantiate(_jingleListItemPrefab).GetComponent<SoundListItem>();
				go.Initialize(SoundManager.Instance.jinglePlayer, string.Copy(jingleName), _testPlayingJingleRect);
				go.transform.SetParent(_jingleListScrollRect.content.transform, false);
			}
		}

		/// <summary>
		/// Replaces the base Update without calling it, so the serialized quit flag is not checked
		/// in this scene.
		/// </summary>
		protected override void Update()
		{
			UpdateFadeConfig();
		}

		/// <summary>
		/// A parse failure or a value of zero or less falls back to 2 seconds. For example, "abc"
		/// or "-1" gives 2, while "0.5" gives 0.5.
		/// </summary>
		void UpdateFadeConfig()
		{
			float fadeInDuration = 0f;
			float fadeOutDuration = 0f;

			try
			{
				fadeInDuration = float.Parse(_fadeInDurationInput.text);

				if (fadeInDuration <= 0)
					fadeInDuration = 2f;
			}
			catch
			{
				fadeInDuration = 2f;
			}

			try
			{
				fadeOutDuration = float.Parse(_fadeOutDurationInput.text);

				if (fadeOutDuration <= 0)
					fadeOutDuration = 2f;
			}
			catch
			{
				fadeOutDuration = 2f;
			}

			// SoundListItems
			System.Collections.Generic.List<SoundListItem> soundListItems = new System.Collections.Generic.List<SoundListItem>();
			// Rows are collected from all three list contents, including groups that are currently
			// hidden.
			soundListItems.AddRange(_bgmListScrollRect.content.GetComponentsInChildren<SoundListItem>());
			soundListItems.AddRange(_seListScrollRect.content.GetComponentsInChildren<SoundListItem>());
			soundListItems.AddRange(_jingleListScrollRect.content.GetComponentsInChildren<SoundListItem>());

			foreach (SoundListItem obj in soundListItems)
			{
				// List rows receive only the fade-in settings; the fade-out settings go only to
				// the playing rows below.
				obj.UpdateFadeInfo(_fadeInToggle.isOn, fadeInDuration);
			}

			// TestPlayingSoundListItems
			System.Collections.Generic.List<TestPlayingSoundListItem> testPlayingSoundListItems = new System.Collections.Generic.List<TestPlayingSoundListItem>();
			testPlayingSoundListItems.AddRange(_testPlayingBGMRect.content.GetComponentsInChildren<TestPlayingSoundListItem>());
			testPlayingSoundListItems.AddRange(_testPlayingSERect.content.GetComponentsInChildren<TestPlayingSoundListItem>());
			testPlayingSoundListItems.AddRange(_testPlayingJingleRect.content.GetComponentsInChildren<TestPlayingSoundListItem>());

			foreach (TestPlayingSoundListItem obj in testPlayingSoundListItems)
			{
				obj.UpdateFadeInfo(_fadeInToggle.isOn, fadeInDuration, _fadeOutToggle.isOn, fadeOutDuration);
			}
		}

		/// <summary>
		/// Destroys every row under the three list contents, then calls base Dispose to close all
		/// screens. Unity applies Destroy at the end of the frame.
		/// </summary>
		public override void Dispose()
		{
			foreach (RectTransform child in _bgmListScrollRect.content.transform)
			{
				Destroy(child.gameObject);
			}

			foreach (RectTransform child in _bgmListScrollRect.content.transform)
			{
				Destroy(child.gameObject);
			}


			foreach (RectTransform child in _seListScrollRect.content.transform)
			{
				Destroy(child.gameObject);
			}

			foreach (RectTransform child in _seListScrollRect.content.transform)
			{
				Destroy(child.gameObject);
			}


			foreach (RectTransform child in _jingleListScrollRect.content.transform)
			{
				Destroy(child.gameObject);
			}

			foreach (RectTransform child in _jingleListScrollRect.content.transform)
			{
				Destroy(child.gameObject);
			}

			base.Dispose();
		}

		/// <summary>
		/// Stops sound through SoundManager as a whole, not row by row.
		/// </summary>
		public void OnClickStopButton()
		{
			SoundManager.Instance.Stop();
		}

		/// <summary>
		/// Each tab handler leaves exactly one of the three groups active.
		/// </summary>
		public void OnClickBGMButton()
		{
			_bgmGroupGO.gameObject.SetActive(true);
			_seGroupGO.gameObject.SetActive(false);
			_jingleGroupGO.gameObject.SetActive(false);
		}

		public void OnClickSEButton()
		{
			_bgmGroupGO.gameObject.SetActive(false);
			_seGroupGO.gameObject.SetActive(true);
			_jingleGroupGO.gameObject.SetActive(false);
		}

		public void OnClickJingleButton()
		{
			_bgmGroupGO.gameObject.SetActive(false);
			_seGroupGO.gameObject.SetActive(false);
			_jingleGroupGO.gameObject.SetActive(true);
		}
	}
}
