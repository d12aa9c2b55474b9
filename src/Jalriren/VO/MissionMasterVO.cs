/*
 * A mission whose display text joins the texts of its conditions, one per line, looked up through
 * the condition master dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class MissionMasterVO
    {
        public string code;
        public List<string> condition_codes = new List<string>();
        public string reward_code;
        public int reward_amount;

        /// <summary>
        /// An empty string means not built yet. The getter fills it on first read and reuses it
        /// afterwards.
        /// </summary>
        private string _missionTexts = string.Empty;

        public string missionTexts {
            get
            {
                // With no condition codes the result stays empty, so this loop runs again on every
                // read.
                if (string.IsNullOrEmpty(_missionTexts))
                {
                    _missionTexts = string.Empty;
                    foreach (string miCode in condition_codes)
                    {
                        // Every code must exist in MissionCondititonMasterDic. Lines follow the
                        // order of condition_codes.
                        _missionTexts += MasterVO.Instance.MissionCondititonMasterDic[miCode].mission_text + "\n";
                    }
                    // Drops the trailing newline; with no condition codes the string stays empty.
                    if (_missionTexts.Length > 0)
                        _missionTexts = _missionTexts.Remove(_missionTexts.Length - 1);
                }

                return _missionTexts;
            }
        }
    }
}
