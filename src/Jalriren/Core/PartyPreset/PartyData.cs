using System;
using System.Collections.Generic;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.Core.PartyPreset
{
    /// <summary>
    /// One saved party preset: its name and, for each of the PartyVO.MAX_PARTY_NUM parties, the
    /// unit id in each of its PartyVO.MAX_PARTY_UNIT_NUM slots and of the support unit beside it
    /// (0 for an empty slot). A new preset holds every slot, all 0.
    /// </summary>
    [Serializable]
    public class PartyData : ISerializationCallbackReceiver
    {
        public string preset_name;
        public List<List<int>> party_ids_list = NewIdsList();
        public List<List<int>> support_party_ids_list = NewIdsList();

        // JsonUtility does not keep lists of lists, so the ids are saved party after party here.
        [SerializeField] private List<int> _party_ids = new List<int>();
        [SerializeField] private List<int> _support_party_ids = new List<int>();

        private static List<List<int>> NewIdsList()
        {
            var list = new List<List<int>>();
            for (int i = 0; i < PartyVO.MAX_PARTY_NUM; i++)
            {
                list.Add(new List<int>(new int[PartyVO.MAX_PARTY_UNIT_NUM]));
            }
            return list;
        }

        private static List<int> Flatten(List<List<int>> idsList)
        {
            var ids = new List<int>();
            idsList.ForEach(ids.AddRange);
            return ids;
        }

        private static List<List<int>> Unflatten(List<int> ids)
        {
            var idsList = new List<List<int>>();
            for (int i = 0; i < ids.Count; i += PartyVO.MAX_PARTY_UNIT_NUM)
            {
                idsList.Add(ids.GetRange(i, Math.Min(PartyVO.MAX_PARTY_UNIT_NUM, ids.Count - i)));
            }
            return idsList;
        }

        public void OnBeforeSerialize()
        {
            _party_ids = Flatten(party_ids_list);
            _support_party_ids = Flatten(support_party_ids_list);
        }

        /// <summary>
        /// Rebuilds the parties from the saved ids; without saved ids the lists are left as they
        /// are.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if (_party_ids.Count > 0)
            {
                party_ids_list = Unflatten(_party_ids);
            }
            if (_support_party_ids.Count > 0)
            {
                support_party_ids_list = Unflatten(_support_party_ids);
            }
        }
    }
}
