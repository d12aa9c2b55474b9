/*
 * Pages through tip entries from master data one at a time, showing either their text or an image
 * loaded from an asset bundle. Initialize sorts the list and shows the first entry. The arrow
 * buttons move the index with wraparound and redraw.
 */
using Jalriren.Core;
using Jalriren.VO;
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class TipsListDialog : DialogBase
    {
        [SerializeField] private GameObject _textTipsParentGO = null;
        [SerializeField] private Text _tipsText = null;
        [SerializeField] private GameObject _imageTipsParentGO = null;
        [SerializeField] private RawImage _tipsRawImage = null;
        /// <summary>
        /// Display sizes for image tips: kind 0 uses the first size and any other kind uses the
        /// second.
        /// </summary>
        private Vector2 NORMAL_TIPS_IMAGE_SIZE = new Vector2(1136, 640);
        private Vector2 DEFEAT_TIPS_IMAGE_SIZE = new Vector2(540, 461);
        [SerializeField] private Text _tipsNumText = null;

        private List<TipsMasterVO> _tipsList;
        private int _currentNum;

        public void Initialize()
        {
            // Sorting by descending booleans puts true first, so image tips lead, and within each
            // group kind 0 tips come before the rest.
            _tipsList = MasterVO.Instance.tips_masters.OrderByDescending(a => !string.IsNullOrEmpty(a.image_name)).ThenByDescending(a => a.kind == 0).ToList();
           
            SetTips();
        }

        private void SetTips()
        {
            var tipsMaster = _tipsList[_currentNum];
            var active = !string.IsNullOrEmpty(tipsMaster.image_name);
            _imageTipsParentGO.SetActive(active);
            _textTipsParentGO.SetActive(!active);

            if (active)
            {
                // The image arrives asynchronously, so its size and texture are set in the
                // callback.
                SceneLoader.Instance.LoadAssetBundleAsync(tipsMaster.image_path, image => 
                {
                    _tipsRawImage.GetRectTransform().sizeDelta = (tipsMaster.kind == 0 ? NORMAL_TIPS_IMAGE_SIZE : DEFEAT_TIPS_IMAGE_SIZE);
                    _tipsRawImage.texture = (Texture2D)image;
                });
            }else
            {
                _tipsText.text = tipsMaster.content;
            }

            // Shows a one-based position, so index 0 of 12 tips reads "- 1/12 -".
            _tipsNumText.text = "- " + (_currentNum + 1) + "/" + MasterVO.Instance.tips_masters.Count + " -";
        }

        public void OnClickCloseButton()
        {
            Close();
        }

        /// <summary>
        /// Adding the count before the modulo keeps the result non-negative for steps down to minus
        /// the count: with 5 tips at index 0, a step of -1 gives (0 - 1 + 5) % 5 = 4.
        /// </summary>
        public void OnClickArrowButton(int num)
        {
            // 自身の足し算の結果が負の値だとModで変な値になるため
            _currentNum = (_currentNum + num + MasterVO.Instance.tips_masters.Count) % MasterVO.Instance.tips_masters.Count;
            SetTips();
        }
    }
}
