using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Jalriren.SceneController;
using UnityEngine.UI;

namespace Game.Tests
{
	/// Reads and taps what the Initialize scene of host/ builds for the error, shop, market and
	/// payment paths: the DialogManager's dialogs and the ShortMessage toast; and fills the
	/// [SerializeField] references of the parts a test builds itself.
	static class SceneParts
	{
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

		static FieldInfo Field(object target, string field)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType) {
				var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new MissingFieldException(target.GetType().Name + "." + field);
		}

		static T Get<T>(object target, string field) { return (T)Field(target, field).GetValue(target); }

		/// Fills a [SerializeField] reference, declared on the type or a base type, as the scene would.
		public static void SetField(object target, string field, object value) { Field(target, field).SetValue(target, value); }
	}
}
