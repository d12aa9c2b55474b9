/*
 * Holds one saved party: a kind, an index within that kind, and up to four units keyed by slot
 * index 0 to 3. Slot views such as unitIdsFillZero map that sparse list onto four fixed positions
 * and fill gaps with 0. AddUnitVO and RemoveUnitVO edit the list in place, placing units in the
 * lowest free slot and closing gaps on removal. The static helpers search App.core's parties of
 * the selected kind for a given unit. After Unity deserialization, entries with unit_id 0 are
 * dropped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalriren.Core;

namespace Jalriren.VO
{
    [System.Serializable]
    public class PartyVO : ISerializationCallbackReceiver
    {
        public const int SAVABLE_PARTY_NUM = 10;
        public const int MAX_PARTY_NUM = 3; //ドモンのパーティ数
        public const int MAX_PARTY_UNIT_NUM = 4; //ユニット数

        public enum KINDS
        {
            MAIN = 0,
            TOWER = 1,
            SPEED_RUN = 2,
            HUNTING = 3,
            MAGE_WARS = 4,
        }

        public int kind;
        public int index;
        /// <summary>
        /// Sparse list: unit_index, not list position, decides the slot, and entries may be in any
        /// order.
        /// </summary>
        public List<PartyUnitVO> party_units = new List<PartyUnitVO>();

        /// <summary>
        /// Order follows the list, not the slot indices.
        /// </summary>
        public List<UnitVO> unitVOs { get { return party_units.Select(a => a.unitVO).ToList(); } }
        public List<int> unitIds { get { return party_units.Select(a => a.unit_id).ToList(); } }
        public List<int> unitIdsFillZero
        {
            get
            {
                var ints = new List<int>();
                // Example: units in slots 0 and 2 give [id0, 0, id2, 0].
                for (int i = 0; i < MAX_PARTY_UNIT_NUM; i++)
                {
                    var partyUnitVO = party_units.Find(a => a.unit_index == i);
                    ints.Add(partyUnitVO != null ? partyUnitVO.unit_id : 0);
                }

                return ints;
            }
        }
        public List<int> supporterIdsFillZero
        {
            get
            {
                var ints = new List<int>();
                for (int i = 0; i < MAX_PARTY_UNIT_NUM; i++)
                {
                    // Gives, per slot, the id of the first support unit's UnitVO. It is 0 when the
                    // slot is empty or that UnitVO is null.
                    var partyUnitVO = party_units.Find(a => a.unit_index == i);
                    // A placed unit without support units gives 0.
                    ints.Add(partyUnitVO != null && partyUnitVO.support_units != null && partyUnitVO.support_units.Any() ? !(partyUnitVO.support_units[0].UnitVO == null) ? partyUnitVO.support_units[0].UnitVO.id : 0 : 0);
                }

                return ints;
            }
        }

        public int emptyUnitIndex
        {
            get
            {
                // Lowest slot no unit claims. When all four are taken it returns 0, which is also
                // an occupied slot.
                for (int i = 0; i < MAX_PARTY_UNIT_NUM; i++)
                {
                    if (!party_units.Exists(a => a.unit_index == i))
                    {
                        return i;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Kind 1 with index 2 gives "1-2".
        /// </summary>
        public string id { get { return this.kind + "-" + this.index; } }

        public static PartyVO GetPartyVOFor(UnitVO unitVO)
        {
            // First party of App.core.selectedPartyKind whose unit ids include this unit. Parties
            // of other kinds are not searched.
            return App.core.partyVOs.Find(a => a.kind == App.core.selectedPartyKind && a.unitIds.Contains(unitVO.id));
        }
        public static int GetPartyIndexFor(UnitVO unitVO)
        {
            var partyVO = GetPartyVOFor(unitVO);
            // Position of that party within App.core.selectedPartyVOs.
            return App.core.selectedPartyVOs.IndexOf(partyVO);
        }
        public static int GetPartyUnitIndexFor(UnitVO unitVO)
        {
            var partyVO = GetPartyVOFor(unitVO);
            // -1 means the unit is in no party of the selected kind.
            if (partyVO == null) { return -1; }
            var partyUnitVO = partyVO.party_units.Find(a => a.unit_id == unitVO.id);
            if (partyUnitVO == null) { return -1; }
            return partyUnitVO.unit_index;
        }

        public PartyVO Clone()
        {
            var partyVO = new PartyVO();
            partyVO.kind = kind;
            partyVO.index = index;
            // Copies only unit_id and unit_index into new objects. The copies' support_units stay
            // null, and the clone shares no PartyUnitVO with this party.
            foreach (var partyUnitVO in party_units)
            {
                var cloneUnitVO = new PartyUnitVO();
                cloneUnitVO.unit_id = partyUnitVO.unit_id;
                cloneUnitVO.unit_index = partyUnitVO.unit_index;
                partyVO.party_units.Add(cloneUnitVO);
            }

            return partyVO;
        }

        public void AddUnitVO(UnitVO unitVO = null)
        {
            // Null adds an empty placeholder with unit_id 0 in the lowest free slot. Such
            // placeholders are dropped after deserialization.
            if (unitVO == null)
            {
                var newPartyUnitVO = new PartyUnitVO();
                newPartyUnitVO.unit_id = 0;
                newPartyUnitVO.unit_index = emptyUnitIndex;

                party_units.Add(newPartyUnitVO);
            }
            else
            {
                var partyUnitVO = party_units.Find(a => a.unit_id == unitVO.id);
                if (partyUnitVO != null)
                {
                    // A unit already present moves to the lowest slot not already claimed. Its own
                    // current slot counts as claimed at this point.
                    partyUnitVO.unit_index = emptyUnitIndex;
                }
                else
                {
                    var newPartyUnitVO = new PartyUnitVO();
                    newPartyUnitVO.unit_id = unitVO.id;
                    newPartyUnitVO.unit_index = emptyUnitIndex;
                    partyUnitVO = newPartyUnitVO;

                    party_units.Add(partyUnitVO);
                }
            }
        }

        public void RemoveUnitVO(UnitVO unitVO)
        {
            var removeUnitVO = party_units.Find(a => a.unit_id == unitVO.id);
            if (removeUnitVO == null)
            {
                return;
            }

            // Example: with slots 0 to 3 filled, removing slot 1 shifts 2 to 1 and 3 to 2, leaving
            // slot 3 free for emptyUnitIndex.
            party_units.Remove(removeUnitVO);

            // index を詰める
            foreach (var partyUnitVO in party_units)
            {
                if (partyUnitVO.unit_index > removeUnitVO.unit_index)
                {
                    partyUnitVO.unit_index -= 1;
                }
            }
        }

        public void UpdatePartyUnitVOs(List<PartyUnitVO> vos)
        {
            // Clear empties the old list object before the reference is replaced, so any other
            // holder of that list sees it empty. vos itself is kept, not copied.
            this.party_units.Clear();
            this.party_units = vos;
        }

        private void RemoveEmptyPartyUnitVOs()
        {
            // Removal happens in a second loop because changing a List while enumerating it with
            // foreach throws InvalidOperationException.
            List<PartyUnitVO> emptyVOs = new List<PartyUnitVO>();

            foreach (var partyUnitVO in this.party_units)
            {
                if (partyUnitVO.unit_id != 0) { continue; }

                emptyVOs.Add(partyUnitVO);
            }

            foreach (var emptyVO in emptyVOs)
            {
                this.party_units.Remove(emptyVO);
            }
        }

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            RemoveEmptyPartyUnitVOs();
        }
    }
}
