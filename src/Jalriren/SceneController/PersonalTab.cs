/*
 * A toggle tab for one player that shows their face, name and a shortened latest message. Apply
 * updates the message and lights a badge when the tab is not selected and the message is newer
 * than the last time the tab was opened. Turning the toggle on clears the badge, records the time
 * and runs the click callback. Initialize must run first, because the other members read what it
 * stores.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Extensions;
using Jalriren.Core;
using Jalriren.VO;


namespace Jalriren.SceneController {
    [RequireComponent(typeof(Toggle))]
    public class PersonalTab : MonoBehaviour {
        
        #pragma warning disable 0649
        [SerializeField] private RawImage _faceIcon;
        [SerializeField] private Text _playerNameText;
        [SerializeField] private Text _messageText;
        [SerializeField] private GameObject _badge;
        #pragma warning restore 0649

        private static readonly int MAX_MESSAGE_LENGTH = 9;

        public int player_id {
            get { return _playerVOBase.id; }
        }

        public string message {
            // Null becomes an empty string; any other text goes through ToMinistry with a limit of
            // 9.
            set { _messageText.text = value == null ? string.Empty : value.ToMinistry(MAX_MESSAGE_LENGTH); }
        }

        private PlayerVOBase _playerVOBase;
        private Action _onClick;
        /// <summary>
        /// Holds DateTime's default minimum until the tab is first opened, so any message received
        /// before then counts as newer.
        /// </summary>
        private DateTime _lastAccessedAt;
        private Toggle _toggle;

        public void Initialize(PlayerVOBase playerVOBase, string message, Action onClick) {
            _playerVOBase = playerVOBase;
            _onClick = onClick;
            _toggle = GetComponent<Toggle>();
            _playerNameText.text = _playerVOBase.name;
            this.message = message;
            SetFaceIcon();
        }

        public void Apply(MessageVO messageVO) {
            if (!_toggle.isOn &&
                messageVO.parsed_time > _lastAccessedAt) {
                _badge.SetActive(true);
            }
            this.message = messageVO.content;
        }

        public void OnToggle(bool active) {
            // Toggle-off events are ignored; only selecting the tab clears the badge and runs the
            // callback.
            if (!active) {
                return;
            }
            _badge.SetActive(false);
            _lastAccessedAt = App.Now;
            _onClick();
        }

        #region 取得

        #region 顔絵

        private void SetFaceIcon() {
            string faceIconPath = _playerVOBase.favorite_icon_path;
            // The face is loaded asynchronously, and the image is enabled only once the texture
            // arrives.
            SceneLoader.Instance.LoadAssetBundleAsync(faceIconPath, asset => {
                _faceIcon.texture = asset as Texture2D;
                _faceIcon.enabled = true;
            });
        }

        #endregion

        #endregion
    }
}
