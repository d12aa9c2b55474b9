/*
 * A dialog that stands in as the RateBox alert presenter. Show stores the alert and opens this
 * dialog through the dialog manager. "Later" dismisses it, which also resets the custom event
 * counter and runs the dismiss callback. "Review" and "never" clear and save the prompt flag, run
 * the alert's own button handler, then close.
 */
using UnityEngine;
using System;
using PaperPlaneTools;
using Jalriren.Core;

namespace Jalriren.SceneController {
    public class ReviewAlertDialog : DialogBase, IAlertPlatformAdapter {
		private Action _onDismiss;
        private Alert _alert;

        void IAlertPlatformAdapter.SetOnDismiss(Action action)
        {
            _onDismiss = action;
        }

        void IAlertPlatformAdapter.Show(Alert alert)
        {
            _alert = alert;
            DialogManager.Open (this, true);
        }

        void IAlertPlatformAdapter.Dismiss()
        {
            Close ();
            // Resetting the counter means the minimum number of custom events has to build up
            // again before the box can reappear.
            Scenes.Shared.RateBoxManager.Instance.ResetCustomCounter();
            if (_onDismiss != null)
            {
                _onDismiss();
            }
        }

        void IAlertPlatformAdapter.HandleEvent(string name, string value)
        {
        }

        public void OnClickLater() {
            (this as IAlertPlatformAdapter).Dismiss();
        }
        public void OnClickReview() {
            RateData.Instance.viewRateWindow = false;
            RateData.Instance.Save();
            // Show must have run first so that _alert holds the alert passed in by the library.
            _alert.PositiveButton.Handler();
            Close();
        }
        public void OnClickNever() {
            RateData.Instance.viewRateWindow = false;
            RateData.Instance.Save();
            _alert.NegativeButton.Handler();
            Close();
        }

        /// <summary>
        /// Returns an empty handler, so a click on the modal background does not close the dialog.
        /// </summary>
        public override Action onClickModal {
            get {
                return () => {
                };
            }
        }
    }
}
