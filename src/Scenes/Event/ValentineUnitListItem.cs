/*
 * Fills one row of a scrollable unit list from its data. The name and icon come from the unit
 * master when the kind code is there, and from the NPC master otherwise. The row then shows a
 * receive marker and a comma-formatted amount. Clicking the row passes its data back through the
 * data's own onClick delegate.
 */
using Jalriren;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Event
{
    public class ValentineUnitListItem : TableViewCell<ValentineUnitListItemData>
    {
        [SerializeField]
        SimpleUnitIcon _unitIcon;
        [SerializeField]
        Text _amount;
        [SerializeField]
        Text _name;
        [SerializeField]
        GameObject _mention;

        ValentineUnitListItemData _data;


        public override void UpdateContent(ValentineUnitListItemData data)
        {
            _data = data;
            base.UpdateContent(data);
            // Unit masters take precedence; a code found in neither table leaves the name and icon
            // as the reused cell last set them.
            if (MasterVO.Instance.UnitMasterDic.ContainsKey(data.kindCode)) {
                var unitMaster = MasterVO.Instance.UnitMasterDic[data.kindCode];
                _name.text = unitMaster.name;

                _unitIcon.Set(data.kindCode);
            }
            else if (MasterVO.Instance.NpcMasterDic.ContainsKey(data.kindCode)) {
                var npcMaster = MasterVO.Instance.NpcMasterDic[data.kindCode];
                _name.text = npcMaster.name;
                _unitIcon.SetByPath(npcMaster.FaceIconPath);
            }
            _mention.SetActive(data.ableToReceive);
            _amount.text = Utils.ConvertIntegerToCommaString(data.amount);


            // ここでオブジェクト自体を切り替えてしまう
            gameObject.SetActive(true);
        }

        public void OnClick()
        {
            // Rows whose data has no onClick handler ignore clicks.
            if (_data.onClick != null) {
                _data.onClick(_data);
            }
        }
    }
}
