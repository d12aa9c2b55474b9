/*
 * One enhancement level's data (target, level, power, required items and money); GetEnhanceLevel
 * maps an enhancement code to its level through App.core.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable]
    public class EnhancementMasterVO : StatusVO
    {
		public int id;
		public int code;
		public int shikihime_code;
		public string unit_code;
		public int level;
        public int power;
		public List<EnhanceItemMasterVO> required_item_masters;
		public int required_money;


		/// <summary>
		/// An unknown code gives 0 instead of throwing.
		/// </summary>
		public static int GetEnhanceLevel(int enhanceCode)
		{
			EnhancementMasterVO enhancementMasterVO = null;
			App.core.enhancementMasterDic.TryGetValue (enhanceCode, out enhancementMasterVO);

			return enhancementMasterVO == null ? 0 : enhancementMasterVO.level;
		}
    }
}
