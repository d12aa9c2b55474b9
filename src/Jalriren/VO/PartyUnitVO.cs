/*
 * One unit placed in a party slot, with optional support units. unitVO searches App.core.unitVOs
 * for unit_id on every read instead of caching the result.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;

namespace Jalriren.VO
{
    [Serializable]
    public class PartyUnitVO
    {
        public int unit_id;
        public int unit_index;
        public List<SupportUnitVO> support_units;

        public UnitVO unitVO
        {
            get
            {
                return App.core.unitVOs.Find(a => a.id == unit_id);
            }
        }
    }
}
