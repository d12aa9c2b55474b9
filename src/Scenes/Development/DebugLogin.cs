/*
 * Debug login screen. Awake finds its input fields and buttons by scene object name. After each
 * change, RefreshUuidField keeps the uuid field and the create and uuid login buttons in step with
 * the stored login ID. Other handlers log in by user ID or stored uuid, create a player, fill the
 * server field with preset addresses, open sample dialogs and clear locally saved flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Jalriren.Core;
using Jalriren.SceneController;

namespace Scenes.Development
{
	public class DebugLogin : MonoBehaviour
	{
        private InputField _inputField;
        private InputField _ipaddrInputField;
        private InputField _uuidField;
        private Button _createPlayerButton;
        private Button _uuidLoginButton;

        void Awake()
        {
            // GameObject.Find matches only active objects by name, so each of these objects must
            // exist and be active when Awake runs.
            _inputField = GameObject.Find("InputField").GetComponent<InputField>();
            _ipaddrInputField = GameObject.Find("IpAddrInputField").GetComponent<InputField>();
            _uuidField = GameObject.Find("UuidField").GetComponent<InputField>();
            _createPlayerButton = GameObject.Find("CreatePlayerButton").GetComponent<Button>();
            _uuidLoginButton = GameObject.Find("UuidLoginButton").GetComponent<Button>();
            
            RefreshUuidField();
        }

        public void OnClickUserIdLogin()
        {
            // int.Parse throws on an empty or non-numeric field, so the user ID must be typed as
            // an integer.
            App.Instance.DebugLoginStart(int.Parse(_inputField.text), _ipaddrInputField.text, () => App.Instance.OnInitializeComplete());
        }

        public void OnClickUuidLogin()
        {
            // サーバー指定を反映
            ServerConfig.Instance.SetConfigFromDebugInput(_ipaddrInputField.text);
            App.Instance.UuidLoginStart(() => App.Instance.OnInitializeComplete());
        }

        public void OnClickUuidDelete()
        {
            LoginID.Instance.Reset();
            RefreshUuidField();
        }

        public void OnClickUuidOverwrite()
        {
            // 入力した値でuuidをリセット
            LoginID loginId = LoginID.Instance;
            // The typed text is stored and saved as is, even when empty.
            loginId.uuid = _uuidField.text;
            loginId.Save();
            RefreshUuidField();
        }

        public void OnClickCreatePlayer()
        {
            // サーバー指定を反映
            ServerConfig.Instance.SetConfigFromDebugInput(_ipaddrInputField.text);
            App.Instance.CreatePlayer(ServerConfig.Instance.apiHost);
        }

        void RefreshUuidField()
        {
            var uuid = Jalriren.Core.LoginID.Instance.uuid;
            // A stored uuid enables uuid login and blocks player creation; an empty one does the
            // reverse.
            if (uuid != String.Empty) {
                _uuidField.text = uuid.ToString();
                _createPlayerButton.interactable = false;
                _uuidLoginButton.interactable = true;
            } else {
                _uuidField.text = string.Empty;
                _createPlayerButton.interactable = true;
                _uuidLoginButton.interactable = false;
            }
        }

        public void OnClickSetTestAddr()
        {
            // The preset buttons only fill the field; the address takes effect on the next uuid
            // login or player creation.
            _ipaddrInputField.text = "https://api.test.sample.example/";
        }

        public void OnClickSetStagingAddr()
        {
            _ipaddrInputField.text = "https://api.staging.sample.example/";
        }

        public void OnClickSetProductionAddr()
        {
            _ipaddrInputField.text = "https://api.sample.example";
        }

        public void OpenConfirmDialog()
        {
            // Sample long multi-line text for checking how the dialog lays out many lines.
            var dialog = ConfirmDialog.Build(
                "確認",
                "寿限無、寿限無\n五劫の擦り切れ\n海砂利水魚の\n水行末 雲来末 風来末\n食う寝る処に住む処\n藪ら柑子の藪柑子\nパイポパイポパイポのシューリンガン\nシューリンガンのグーリンダイ\nグーリンダイのポンポコピーのポンポコナーの\n長久命の長助",
                null,
                "決定"
            );
            DialogManager.Open(dialog);
        }
        public void OpenYesNoDialog()
        {
            var dialog = YesNoDialog.Build(
                "確認",
                "寿限無、寿限無\n五劫の擦り切れ\n海砂利水魚の\n水行末 雲来末 風来末\n食う寝る処に住む処\n藪ら柑子の藪柑子\nパイポパイポパイポのシューリンガン\nシューリンガンのグーリンダイ\nグーリンダイのポンポコピーのポンポコナーの\n長久命の長助",
                () =>
                {
                },
                null,
                "決定",
                "戻る"
            );
            DialogManager.Open(dialog);
        }

        public void OnClickClearShownLoginStoryCodes()
        {
            var shownData = ShownData.Instance;
            // Clearing and saving makes these already-shown items count as unseen again.
            shownData.login_story_codes.Clear();
            shownData.Save();
            ShortMessage.Show("見なかったことにしておいたぞ");
        }

        public void OnClickClearShownTitleCodes()
        {
            var shownData = ShownData.Instance;
            shownData.title_codes.Clear();
            shownData.Save();
            ShortMessage.Show("見なかったことにしておいたぞ");
        }

        public void OnClickClearShownClanAchievementPeriodCodes()
        {
            var shownData = ShownData.Instance;
            shownData.period_codes.Clear();
            shownData.Save();
            ShortMessage.Show("リセットしておいたぞ");
        }

        public void ReturnButton()
        {
            gameObject.SetActive(false);
        }

        public void OpenShortMessage()
        {
            Jalriren.SceneController.ShortMessage.Show("制限時間は50分です");
        }

        public void ResetNeverRateBox()
        {
            var rateData = RateData.Instance;
            // Setting the flag to true and saving lets the rating window appear again.
            rateData.viewRateWindow = true;
            rateData.Save();
        }
    }
}
