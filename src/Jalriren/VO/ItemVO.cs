/*
 * Holds one stack of an owned item, as its code and count. It resolves its ItemMasterVO from
 * MasterVO.Instance on first use and keeps it for later reads.
 */
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class ItemVO
    {
        public int      id;
        public string   item_code;
        public int      num;

        /// <summary>
        /// Excluded from serialization, so it keeps its default of 0 after data is loaded.
        /// </summary>
        [NonSerialized]
        public int      dropKind;

        public ItemVO()
        {

        }

        public ItemVO(string itemCode, int num)
        {
            item_code = itemCode;
            this.num = num;
        }

        private ItemMasterVO _itemMaster;

        public ItemMasterVO master
        {
            get
            {
                ItemMasterVO masterVO = _itemMaster ?? MasterVO.Instance.ItemMasterDic[item_code];

                _itemMaster = masterVO;

                return masterVO;
            }
        }

        /// <summary>
        /// Copies id, item_code and num only; dropKind and the cached master are left as they are.
        /// </summary>
        public void copyFrom(ItemVO a_vo)
        {
            id = a_vo.id;
            item_code = a_vo.item_code;
            num = a_vo.num;
        }
    }
}
