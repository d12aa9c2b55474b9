/*
 * One row of a message list whose parts are all optional. Initialize fills only the parts that are
 * assigned, and the face icon button passes the sender to the callback. When both the text and the
 * speech bubble are assigned, Update resizes them every frame: the bubble first, then the row from
 * the taller of the bubble and the face icon.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.UI.ListItem;
using Jalriren.Extensions;
using Jalriren.VO;
using Scenes.Shared;


namespace Jalriren.SceneController {
    
    public class MessageListItem : ListItemBase {

        #pragma warning disable 0649
        [Header("Option"), SerializeField] private Text _timeText;
        [Header("Option"), SerializeField] private Text _playerName;
        [Header("Option"), SerializeField] private ProfileFaceIconCreator _profileFaceIconCreator;
        [Header("Option: Need _serifRT"), SerializeField] private Text _contentText;
        [Header("Option: Need _contentText"), SerializeField] private RectTransform _serifRT;
        [Header("Option"), SerializeField] private Scenes.Shared.Icon.StampIcon _stampIcon;
        #pragma warning restore 0649

        private static readonly float FACE_ICON_Y_OFFSET = -40f;
        private static readonly float PADDING = 5f;
        private static readonly float SERIF_PADDING = 38f;

        private MessageVO _messageVO;

        public void Initialize(MessageVO messageVO, System.Action<PlayerVOBase> onClickFaceIcon) {
            // A text row with empty content is left unfilled and gets no click callback.
            if (_contentText && messageVO.content.Length == 0) {
                return;
            }
            _messageVO = messageVO;
            _onClickFaceIcon = onClickFaceIcon;
            if (_timeText) {
                _timeText.text = messageVO.display_time.ToFullWidth();
            }
            if (_contentText) {
                _contentText.text = messageVO.content;
            }
            if (_stampIcon) {
                _stampIcon.Initialize(messageVO.stampMasterVO, null);
            }

            if (_playerName) {
                _playerName.text = messageVO.playerVOBase.name;
            }
            if (_profileFaceIconCreator != null) {
                _profileFaceIconCreator.Create(messageVO.playerVOBase, false);
            }
        }

        void Update() {
            if (_contentText == null || _serifRT == null) {
                return;
            }
            // The bubble is resized first so that AdjustSize reads its new height.
            AdjustSerifSize();
            AdjustSize();
        }

        private System.Action<PlayerVOBase> _onClickFaceIcon;
        public void OnClickFaceIcon() {
            _onClickFaceIcon.Invoke(_messageVO.playerVOBase);
        }

        /*
            顔アイコンとセリフの高さから自分の高さを調整する
        */
        private void AdjustSize() {
            // For example, a bubble of 100 and a face icon of 120 give max(100, 120 − 40) = 100,
            // so the row height is 105. Without a face icon, the bubble alone sets the height.
            float faceIconHeight = _profileFaceIconCreator
                   ? ((RectTransform)_profileFaceIconCreator.transform).sizeDelta.y + FACE_ICON_Y_OFFSET
                   : 0f;
            float temp = faceIconHeight;
            float serifHeight = _serifRT.sizeDelta.y;
            float height = serifHeight > temp ? serifHeight : temp;
            RectTransform rt = (RectTransform)transform;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, height + PADDING);
        }

        /*
            _contentTextの高さに合わせてセリフ画像の高さを調整する
        */
        private void AdjustSerifSize() {
            // The bubble height follows the text's preferred height plus 38, for example 62 gives
            // 100; the width is kept.
            Vector2 size = new Vector2(_serifRT.sizeDelta.x, _contentText.preferredHeight + SERIF_PADDING);
            _serifRT.sizeDelta = size;
        }
    }
}
