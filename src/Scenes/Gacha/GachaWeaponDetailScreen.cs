/*
 * Full screen that shows one weapon's details. Initialize looks the weapon up in WeaponMasterDic
 * by code, hands it to DetailWeaponInfo and stores an optional callback. The return action runs
 * that callback before the base screen's return behaviour, and tapModalToClose returns true.
 */
using Jalriren.SceneController;
using Scenes.Shared;
using Jalriren.Util;
using UnityEngine.UI;
using Jalriren.VO;
using UnityEngine;
using System;

namespace Scenes.Gacha
{
    public class GachaWeaponDetailScreen : ScreenBase 
    {
        [SerializeField]
        private DetailWeaponInfo _info;

        public override Action onReturnClick
        {
            get {
                return () => {
                    if (this._onReturn != null) {
                        this._onReturn ();
                    }
                    base.onReturnClick ();
                };
            }
        }
        private Action _onReturn;

        public override bool tapModalToClose
        {
            get
            {
                return true;
            }
        }
        public void Initialize(int weaponCode,Action onReturn = null)
        {
            _onReturn = onReturn;
            // The code is used directly as a WeaponMasterDic key with no check.
            _info.Set(MasterVO.Instance.WeaponMasterDic[weaponCode]);
        }
	}
}
