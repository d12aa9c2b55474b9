/*
 * Dialog that shows a new and an old record time as strings passed in already formatted. Closing
 * it, either with the close button or by tapping the modal, runs the optional callback first and
 * then Close. Dispose destroys the dialog's GameObject after the base cleanup.
 */
using System;
using UnityEngine;
using Jalriren.Core;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class UpdateRecordWindow : DialogBase
    {
        [SerializeField] private Text _newRecordTimeText, _oldRecordTimeText;
        private Action _callback;

        public override Action onClickModal
        {
            get
            {
                // Modal taps share the close path, so the callback runs either way.
                return () => OnClickCloseButton();
            }
        }

        // ======================================================================
        public void Initialize(string newRecordTimeText, string oldRecordTimeText, Action callback = null)
        {
            _callback = callback;
            _newRecordTimeText.text = newRecordTimeText;
            _oldRecordTimeText.text = oldRecordTimeText;
        }

        public void OnClickCloseButton()
        {
            if (_callback != null) _callback();
            Close();
        }

        protected override void Dispose()
        {
            base.Dispose();
            Destroy(gameObject);
        }
    }
}
