/*
 * Tab button for one speed run on the ranking screen. Initialize stores the run and the click
 * callback and shows the run's name. OnClick passes this tab back to the callback. SetSelected
 * sets the image to the shared bright material, or sets it back to null when deselected.
 */
using UnityEngine;
using System;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine.UI;

namespace Scenes.SpeedRun
{
    public class SpeedRunRankingTab : MonoBehaviour
    {
        [SerializeField] RawImage _image;
        [SerializeField] Text _nameText;

        private SpeedRunVO _speedRunVO;
        public SpeedRunVO SpeedRunVO
        {
            get
            {
                return _speedRunVO;
            }
        }

        private Action<SpeedRunRankingTab> _onClick;

        public void Initialize(SpeedRunVO vo, Action<SpeedRunRankingTab> onClick)
        {
            _speedRunVO = vo;
            _onClick = onClick;
            _nameText.text = vo.name;
        }

        public void OnClick()
        {
            if (_onClick != null) _onClick(this);
        }

        public void SetSelected(bool selected)
        {
            if (selected)
            {
                _image.material = App.materials.bright;
            }
            else
            {
                _image.material = null;
            }
        }
    }
}
