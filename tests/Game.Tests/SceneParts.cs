using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// Objects of the game's scenes that the error, shop, market and payment paths reach and the
	/// Initialize scene of host/ does not build, set up as the engine would from the scene: the
	/// DialogManager with its confirm dialog and backdrop prefabs, the ShortMessage toast, the
	/// SoundManager's SE and voice players, and the billing object under App (InAppBilling,
	/// inactive until the first purchase wakes it).
	static class SceneParts
	{
		/// Builds what is missing and closes the dialogs an earlier test's path left open.
		public static void Ensure()
		{
			if (DialogManager.instance == null) BuildDialogManager();
			if (ShortMessage.instance == null) BuildShortMessage();
			if (App.Instance.FindDeep("InAppBilling", true) == null) BuildInAppBilling();
			CloseDialogs();
		}

		/// The confirm dialogs under the DialogManager (opening, open or closing), oldest first.
		public static List<ConfirmDialog> OpenDialogs()
		{
			return DialogManager.instance.GetComponentsInChildren<ConfirmDialog>().ToList();
		}

		public static string Title(ConfirmDialog dialog) { return Get<Text>(dialog, "_titleText").text; }
		public static string Text(ConfirmDialog dialog) { return Get<Text>(dialog, "_mainText").text; }
		public static void Confirm(ConfirmDialog dialog) { Get<Button>(dialog, "_confirmButton").onClick.Invoke(); }

		/// Destroys the open dialogs and their backdrops (at the end of the frame it runs).
		public static void CloseDialogs()
		{
			if (DialogManager.instance == null) return;
			DialogManager.DestroyChildObjects();
			EngineLoop.RunFrame();
		}

		/// The confirm dialog that has opened and waits for the player, or null.
		static ConfirmDialog Opened()
		{
			return OpenDialogs().LastOrDefault(d => d.mode == DialogBase.Mode.Opened);
		}

		/// Whether a confirm dialog has opened (and waits for the player).
		public static bool ConfirmDialogOpen() { return Opened() != null; }

		/// The message of the open confirm dialog.
		public static string ConfirmDialogText() { return Text(Opened()); }

		/// Taps the open confirm dialog as the player confirms it; false if none is open.
		public static bool ConfirmOpenDialog()
		{
			var dialog = Opened();
			if (dialog == null) return false;
			dialog.onClickModal();
			return true;
		}

		/// The text the ShortMessage toast shows last.
		public static string ShortMessageText()
		{
			return ShortMessage.instance.FindDeep("Text", true).GetComponent<Text>().text;
		}

		static void BuildDialogManager()
		{
			var prefabs = new GameObject("DialogPrefabs");
			prefabs.SetActive(false);
			Object.DontDestroyOnLoad(prefabs);

			var confirm = Dialog<ConfirmDialog>(prefabs, "ConfirmDialog");
			Set(confirm, "_titleText", Child(confirm.gameObject, "Title").AddComponent<Text>());
			Set(confirm, "_mainText", Child(confirm.gameObject, "Main").AddComponent<Text>());
			Set(confirm, "_confirmButton", ButtonChild(confirm.gameObject, "Confirm"));
			Set(confirm, "_confirmButtonLabel", Child(confirm.gameObject, "ConfirmLabel").AddComponent<Text>());

			var modalGO = Child(prefabs, "DialogModal");
			modalGO.AddComponent<RectTransform>();
			modalGO.AddComponent<CanvasGroup>();
			var modal = modalGO.AddComponent<DialogModal>();
			foreach (var side in new[] { "_left", "_right", "_top", "_bottom" })
				Set(modal, side, Child(modalGO, side).AddComponent<RectTransform>());
			Set(modal, "_button", ButtonChild(modalGO, "Button"));

			var managerGO = new GameObject("DialogManager");
			Object.DontDestroyOnLoad(managerGO);
			var manager = managerGO.AddComponent<DialogManager>();
			Set(manager, "_confirmDialogPrefab", confirm.gameObject);
			Set(manager, "_modalPrefab", modalGO);
		}

		/// A player of the SoundManager that the start does not build (only the BGM one); the
		/// SoundManager finds the others by these names.
		public static void EnsureSoundPlayer<T>(string name) where T : SoundPlayer
		{
			if (SoundManager.Instance.transform.Find(name) == null) Child(SoundManager.Instance.gameObject, name).AddComponent<T>();
		}

		static void BuildShortMessage()
		{
			EnsureSoundPlayer<SEPlayer>("SE");

			var go = new GameObject("ShortMessage");
			Object.DontDestroyOnLoad(go);
			var message = go.AddComponent<ShortMessage>();
			var animGO = Child(go, "Anim");
			Set(message, "_animator", animGO.AddComponent<Animator>());
			Set(message, "_text", Child(animGO, "Text").AddComponent<Text>());
			var se = (SEData)Resources.Load("se_short_message", typeof(SEData));
			Set(se, "_audioClip", Resources.Load("se_short_message", typeof(AudioClip)));
			Set(se, "_polyphony", 1);
			Set(se, "_priority", 1);
			Set(message, "_se", se);
		}

		static void BuildInAppBilling()
		{
			var go = Child(App.Instance.gameObject, "InAppBilling");
			go.SetActive(false);
			go.AddComponent<VersionChecker>();
			go.AddComponent<PaymentChecker>();
			go.AddComponent<AppIABEventListener>();
		}

		static T Dialog<T>(GameObject prefabs, string name) where T : DialogBase
		{
			var go = Child(prefabs, name);
			go.AddComponent<RectTransform>();
			go.AddComponent<Animator>();
			Child(go, "Frame").AddComponent<RectTransform>();
			return go.AddComponent<T>();
		}

		static Button ButtonChild(GameObject parent, string name)
		{
			return Child(parent, name).AddComponent<Button>();
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static FieldInfo Field(object target, string field)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType) {
				var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new MissingFieldException(target.GetType().Name + "." + field);
		}

		static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }
		static T Get<T>(object target, string field) { return (T)Field(target, field).GetValue(target); }
	}
}
