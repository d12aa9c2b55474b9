/*
 * Typewriter text display. Tell removes one color-tag pair from the message and starts TellOp,
 * which reveals one more character each frame and puts the tags back around the part already
 * revealed. A click during typing skips to the full text. A click after typing ends calls the
 * callback set by Initialize and plays the page sound. DisposeIEnumerator stops the coroutine and
 * clears the reference, so a null reference means typing has finished.
 */
using Jalriren.Core;
using Jalriren.Sound;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


namespace Scenes.Shared
{
    public class Messager : MonoBehaviour
    {
        // 与えられたメッセージを1文字ずつ表示する
        public void Tell(string message)
        {
            DisposeIEnumerator();
            _messageText.text = string.Empty;

            _originalMessage = _message = message;
            _colorInfo = null;

            // Only the first color span is handled. The span is detected by the closing tag, and
            // its start is found by "<color=#".
            if (_message.Contains("</color>"))
            {
                _colorInfo = new ColorInfo();
                _colorInfo.startIndex = _message.IndexOf("<color=#");
                // colorCode is the whole opening tag, from "<color=#" through the next ">", for
                // example "<color=#abcdef>".
                _colorInfo.colorCode = _message.Substring(_colorInfo.startIndex, _message.Substring(_colorInfo.startIndex).IndexOf(">") + 1);

                // endIndex is measured in the original string with the opening tag still in it.
                // That matches TellOp, which inserts the opening tag before placing the closing
                // one. For "ab<color=#abcdef>cd</color>e", startIndex is 2 and endIndex is 19. The
                // fully revealed "abcde" becomes "ab" + tag + "cd</color>e".
                _colorInfo.endIndex = _message.IndexOf("</color>");
                _message = _message.Replace(_colorInfo.colorCode, string.Empty);
                _message = _message.Replace("</color>", string.Empty);
            }

            _tellMessageOp = TellOp();
            StartCoroutine(_tellMessageOp);
        }

        IEnumerator TellOp()
        {
            int charNum = 1;

            if(_message.Length == 0)
            {
                _messageText.text = string.Empty;
            }
            else
            {
                while (charNum <= _message.Length)
                {
                    string currentMessage = _message.Substring(0, charNum);

                    if(_colorInfo != null)
                    {
                        // Tags are added only once the revealed text passes startIndex. Min closes
                        // the span at the current end while the colored part is still being
                        // revealed. For example, "abc" becomes "ab<color=#abcdef>c</color>".
                        if(currentMessage.Length > _colorInfo.startIndex)
                        {
                            currentMessage = currentMessage.Insert(_colorInfo.startIndex, _colorInfo.colorCode);
                            currentMessage = currentMessage.Insert(Mathf.Min(_colorInfo.endIndex, currentMessage.Length), "</color>");
                        }
                    }

                    _messageText.text = currentMessage;
                    // Waits one frame per character.
                    yield return null;
                    charNum++;
                }
            }

            // Clearing the reference marks typing as finished, which switches the next OnClick
            // from skipping to calling the callback.
            DisposeIEnumerator();
        }

        public void OnClick()
        {
            if (_tellMessageOp != null)
            {
                DisposeIEnumerator();
                // Shows the untouched original message, tags included, and returns without calling
                // the callback.
                _messageText.text = _originalMessage;
                return;
            }

            if (_onClickOnEnd != null)
            {
                _onClickOnEnd();
            }

            SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.PAGE);
        }

        public void DisposeIEnumerator()
        {
            if (_tellMessageOp != null)
            {
                StopCoroutine(_tellMessageOp);
                _tellMessageOp = null;
            }
        }

        public void ClearMessage()
        {
            DisposeIEnumerator();
            _messageText.text = string.Empty;
        }

        public void Initialize(Action onClickOnEnd)
        {
            _onClickOnEnd = onClickOnEnd;
        }


        [SerializeField]
        Text _messageText;

        IEnumerator _tellMessageOp;

        string _originalMessage;
        string _message;
        ColorInfo _colorInfo;
        Action _onClickOnEnd;


        class ColorInfo
        {
            public int startIndex;
            public int endIndex;
            public string colorCode;
        }
    }
}
