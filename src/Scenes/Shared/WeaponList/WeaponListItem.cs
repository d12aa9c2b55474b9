/*
 * Table cell that shows one weapon: its info, one status value chosen by the sort type stored in
 * its data, and the holder's face icon, loaded asynchronously, when a unit holds the weapon.
 * UpdateContent drives everything and cancels any earlier face load through
 * DisposeLoadUnitCallBack before starting a new one. The load callback disposes its own
 * subscription once the texture is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using System;
using UniLinq;

namespace Scenes.Shared.WeaponList
{
    public class WeaponListItem<T> : TableViewCell<T> where T : WeaponListItemData
    {
        protected T _data;

        [SerializeField]
        protected WeaponInfo _weaponInfo;

        [SerializeField]
        protected Text _statusText;

        [SerializeField]
        protected GameObject _unitImageGO;

        [SerializeField]
        protected RawImage _unitImage;

        /// <summary>
        /// Subscription of the face icon load still in flight; null when none is pending.
        /// </summary>
        private IDisposable _loadUnitImageSub;

        public T data => _data;

        public override void UpdateContent(T data)
        {
            _data = data;
            base.UpdateContent(data);
            // Items without a weapon leave the cell showing whatever it showed before.
            if (data.weaponVO == null)
            {
                return;
            }
            // Cells are reused for different data, so a load started for an earlier item is
            // cancelled here and cannot later write its face into this cell.
            DisposeLoadUnitCallBack();
            _weaponInfo.Set(_data.weaponVO.master, true);
            SetStatusText();
            // The face image is optional in the prefab; without it the cell shows only weapon info
            // and status.
            if (_unitImage == null)
            {
                return;
            }
            // Only unit_id above 0 counts as held by a character; any other value hides the face.
            if (data.weaponVO.unit_id > 0)
            {
                _unitImageGO.SetActive(true);
                // Cleared first so the previous face is not visible while the new one loads.
                _unitImage.texture = null;
                // Looks the holder up by id among App.core.unitVOs.
                UnitVO unitVO = App.core.unitVOs.FirstOrDefault((UnitVO a) => a.id == data.weaponVO.unit_id);
                _loadUnitImageSub = SceneLoader.Instance.LoadAssetBundleAsync(unitVO.unitMaster.face_icon_path, delegate (UnityEngine.Object asset)
                {
                    _unitImage.texture = (Texture2D)asset;
                    DisposeLoadUnitCallBack();
                });
            }
            else
            {
                _unitImageGO.SetActive(false);
                _unitImage.texture = null;
            }
        }

        private void SetStatusText()
        {
            // Codes are weapon sort types and differ from the unit TYPE numbers. Codes 1 to 3 and
            // any unknown code show the level, and 4 to 11 show a raw stat. Codes 12 to 22 show a
            // ratio scaled by 0.1, so a stored 300 shows as 30.
            switch (_data.sortType)
            {
                case 1:
                    _statusText.text = "Lv." + _data.weaponVO.level;
                    break;
                case 2:
                    _statusText.text = "Lv." + _data.weaponVO.level;
                    break;
                case 3:
                    _statusText.text = "Lv." + _data.weaponVO.level;
                    break;
                case 4:
                    _statusText.text = _data.weaponVO.statusVO.hp.ToString();
                    break;
                case 5:
                    _statusText.text = _data.weaponVO.statusVO.mp.ToString();
                    break;
                case 6:
                    _statusText.text = _data.weaponVO.statusVO.physical_offence.ToString();
                    break;
                case 7:
                    _statusText.text = _data.weaponVO.statusVO.magical_offence.ToString();
                    break;
                case 8:
                    _statusText.text = _data.weaponVO.statusVO.physical_defence.ToString();
                    break;
                case 9:
                    _statusText.text = _data.weaponVO.statusVO.magical_defence.ToString();
                    break;
                case 10:
                    _statusText.text = _data.weaponVO.statusVO.mind.ToString();
                    break;
                case 11:
                    _statusText.text = _data.weaponVO.statusVO.agility.ToString();
                    break;
                case 12:
                    _statusText.text = (_data.weaponVO.statusVO.double_ratio * 0.1f).ToString();
                    break;
                case 13:
                    _statusText.text = (_data.weaponVO.statusVO.critical_ratio * 0.1f).ToString();
                    break;
                case 14:
                    _statusText.text = (_data.weaponVO.statusVO.counter_ratio * 0.1f).ToString();
                    break;
                case 15:
                    _statusText.text = (_data.weaponVO.statusVO.resistance_attr1 * 0.1f).ToString();
                    break;
                case 16:
                    _statusText.text = (_data.weaponVO.statusVO.resistance_attr10 * 0.1f).ToString();
                    break;
                case 17:
                    _statusText.text = (_data.weaponVO.statusVO.resistance_attr11 * 0.1f).ToString();
                    break;
                case 18:
                    _statusText.text = (_data.weaponVO.statusVO.resistance_attr12 * 0.1f).ToString();
                    break;
                case 19:
                    _statusText.text = (_data.weaponVO.statusVO.resistance_attr20 * 0.1f).ToString();
                    break;
                case 20:
                    _statusText.text = (_data.weaponVO.statusVO.resistance_attr21 * 0.1f).ToString();
                    break;
                case 21:
                    _statusText.text = (_data.weaponVO.statusVO.poison_resistance_ratio * 0.1f).ToString();
                    break;
                case 22:
                    _statusText.text = (_data.weaponVO.statusVO.stun_resistance_ratio * 0.1f).ToString();
                    break;
                default:
                    _statusText.text = "Lv." + _data.weaponVO.level;
                    break;
            }
        }

        public void DisposeLoadUnitCallBack()
        {
            // Clearing the field makes repeat calls do nothing and marks that no load is pending.
            if (_loadUnitImageSub != null)
            {
                _loadUnitImageSub.Dispose();
                _loadUnitImageSub = null;
            }
        }
    }
}
