/*
 * Shows the client version and display ID on the title screen; an empty ID leaves the ID label
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.TapStart
{
    public class TitlePlayerInfo : MonoBehaviour
    {
        [SerializeField]
        private Text clientVersion;

        [SerializeField]
        private Text displayId;

        public void SetData(string verText, string idText)
        {
            clientVersion.text = verText;
            if (!string.IsNullOrEmpty(idText)) {
                displayId.text = idText;
            }
        }
    }
}
