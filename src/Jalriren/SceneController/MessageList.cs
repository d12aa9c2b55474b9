/*
 * Holds references for a scrolling message list and exposes fixed sizing values: a cap of 50
 * entries and a viewport height of 520. ClearList destroys every child under the content, and a
 * separate object is shown when there are no messages.
 */
using UnityEngine;


namespace Jalriren.SceneController {
    public class MessageList : MonoBehaviour {

        #pragma warning disable 0649
        [SerializeField] private RectTransform _contentRT;
        [SerializeField] private RectTransform _viewPortRT;
        [SerializeField] private GameObject _noListMessageGO;
        #pragma warning restore 0649

        public RectTransform contentRT {
            get { return _contentRT; }
        }

        public RectTransform viewPortRT {
            get { return _viewPortRT; }
        }

        public int maxListNum {
            get { return 50; }
        }

        public float viewPortHeight {
            get { return 520f; }
        }

        public void ClearList() {
            // Destroy is deferred to the end of the frame, so the children remain under the
            // content until then.
            foreach (Transform child in contentRT) {
                Destroy(child.gameObject);
            }
        }

        public void SetActiveNoListMessage(bool active) {
            _noListMessageGO.SetActive(active);
        }
    }
}
