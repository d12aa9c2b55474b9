using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
	/// For tests whose path opens a dialog (the error dialogs of AppLoader and AssetDownloader): the
	/// DialogManager of the overlay canvas, with the confirm dialog and backdrop prefabs that
	/// ConfirmDialog.Build, DialogModal.Build and DialogManager.Open dereference, set as the engine
	/// would from the scene. The start (host/Boot.cs) does not build it, as sign-in opens no dialog.
	static class Dialogs
	{
		public static void Ensure()
		{
			if (Object.FindObjectOfType<DialogManager>() != null) return;
			var go = new GameObject("DialogManager");
			go.transform.SetParent(App.Instance.FindDeep("OverlayCanvas", true).transform, false);
			var manager = go.AddComponent<DialogManager>();
			Set(manager, "_confirmDialogPrefab", ConfirmDialogPrefab());
			Set(manager, "_modalPrefab", ModalPrefab());
		}

		/// The confirm dialogs open now, oldest first.
		public static List<ConfirmDialog> Open()
		{
			return DialogManager.instance.GetComponentsInChildren<ConfirmDialog>().ToList();
		}

		public static string Title(ConfirmDialog dialog) { return Get<Text>(dialog, "_titleText").text; }
		public static string Text(ConfirmDialog dialog) { return Get<Text>(dialog, "_mainText").text; }
		public static void Confirm(ConfirmDialog dialog) { Get<Button>(dialog, "_confirmButton").onClick.Invoke(); }

		/// Destroys the open dialogs (at the end of the frame it runs).
		public static void CloseAll()
		{
			DialogManager.DestroyChildObjects();
			EngineLoop.RunFrame();
		}

		static GameObject ConfirmDialogPrefab()
		{
			var dialog = (ConfirmDialog)Resources.Load("ConfirmDialog", typeof(ConfirmDialog));
			dialog.gameObject.AddComponent<Animator>();
			var frame = Child(dialog.gameObject, "Frame");
			frame.AddComponent<RectTransform>();
			Set(dialog, "_titleText", Child(frame, "Title").AddComponent<Text>());
			Set(dialog, "_mainText", Child(frame, "Main").AddComponent<Text>());
			Set(dialog, "_confirmButton", Child(frame, "ConfirmButton").AddComponent<Button>());
			Set(dialog, "_confirmButtonLabel", Child(frame, "ConfirmButtonLabel").AddComponent<Text>());
			return dialog.gameObject;
		}

		static GameObject ModalPrefab()
		{
			var modal = (DialogModal)Resources.Load("DialogModal", typeof(DialogModal));
			modal.gameObject.AddComponent<RectTransform>();
			modal.gameObject.AddComponent<CanvasGroup>();
			foreach (var side in new[] { "_left", "_right", "_top", "_bottom" })
				Set(modal, side, Child(modal.gameObject, side).AddComponent<RectTransform>());
			Set(modal, "_button", modal.gameObject.AddComponent<Button>());
			return modal.gameObject;
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static FieldInfo Field(object target, string field)
		{
			return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		}

		static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }
		static T Get<T>(object target, string field) { return (T)Field(target, field).GetValue(target); }
	}
}
