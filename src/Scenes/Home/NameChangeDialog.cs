/*
 * Dialog for editing the player name, prefilled with the current name by Initialize.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home
{
    public class NameChangeDialog : DialogBase
    {
        [SerializeField] private InputField _inputField;

        private Action _onChange;

        public void Initialize(Action onChange)
        {
            _onChange = onChange;
            _inputField.text = App.core.playerVO.name;
        }

        public void OnClickSubmitButton()
        {
            // The dialog stays open until UpdateName's callback runs. Then onChange fires before
            // Close, so Initialize must have been called first.
            App.proxy.playerProxy.UpdateName(_inputField.text, () =>
            {
                _onChange();
                Close();
            });
        }

        public void OnClickCancelButton()
        {
            Close();
        }
    }
}
