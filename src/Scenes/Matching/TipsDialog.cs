/*
 * A dialog that shows one tips text, set through Initialize.
 */
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Matching
{
    public class TipsDialog : Jalriren.SceneController.DialogBase
    {
        [SerializeField]
        private Text _tipsText;

        public void Initialize(string description)
        {
            this._tipsText.text = description;
        }
    }
}
