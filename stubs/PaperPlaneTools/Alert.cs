// Stand-in for PaperPlaneTools' native alert (PaperPlaneTools: Alert, IAlertPlatformAdapter): an
// alert's buttons with what each does, and the adapter through which a game shows the alert in
// its own dialog instead of the device's.
using System;

namespace PaperPlaneTools
{
	public class Alert
	{
		public class Button
		{
			public Action Handler { get; private set; }

			public Button(Action handler) {
				Handler = handler;
			}
		}

		public Button PositiveButton { get; set; }
		public Button NegativeButton { get; set; }
	}

	public interface IAlertPlatformAdapter
	{
		void SetOnDismiss(Action action);
		void Show(Alert alert);
		void Dismiss();
		void HandleEvent(string name, string value);
	}
}
