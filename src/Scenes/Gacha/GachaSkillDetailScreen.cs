/*
 * Full screen that shows one skill's details through the shared GachaSkillsDetailInfo carousel.
 * Initialize stores an optional return callback and passes the single skill code as a one-element
 * list. The carousel therefore gets one page, with no page dots and both arrows hidden.
 */
using Jalriren.SceneController;
using System.Collections.Generic;
using Jalriren.Util;
using UnityEngine;
using System;

namespace Scenes.Gacha
{
    public class GachaSkillDetailScreen : ScreenBase 
    {
		[SerializeField]
        private GachaSkillsDetailInfo _info;

        /// <summary>
        /// Runs the callback given to Initialize first, if there is one, then the base screen's
        /// return behaviour.
        /// </summary>
        public override Action onReturnClick
        {
            get
            {
                return () =>
                {
                    if (this._onReturn != null)
                    {
                        this._onReturn();
                    }
                    base.onReturnClick();
                };
            }
        }

        private Action _onReturn;

        /// <summary>
        /// Returning true turns on the base class's tap-on-modal closing for this screen.
        /// </summary>
        public override bool tapModalToClose
        {
            get
            {
                return true;
            }
        }

        public void Initialize(int skillCode, Action onReturn = null)
        {
            _onReturn = onReturn;
            _info.Set(new List<int>() { skillCode});
        }
	}    
}
