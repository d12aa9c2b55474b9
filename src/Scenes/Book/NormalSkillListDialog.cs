/*
 * Collects every active ability whose special_ability_code matches the given skill's code and
 * keeps only the first one found for each group_code. It then hands the result to the scroll view.
 * NormalSkillItemData wraps one skill master for a cell.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Book
{
	public class NormalSkillItemData
	{
		public ActiveAbilityMasterVO _skillVO;

		public NormalSkillItemData(ActiveAbilityMasterVO skillVO)
		{
			_skillVO = skillVO;
		}
	}

	public class NormalSkillListDialog : DialogBase
	{
		[SerializeField] private NormalSkillScrollView _scrollView;

		public void Initialize(ActiveAbilityMasterVO limitBreakSkill)
		{
			var normalSkillListDatum = new List<NormalSkillItemData>();
			foreach(var a in MasterVO.Instance.ActiveAbilityMasterDic.Values.Where(
				         a => a.special_ability_code == limitBreakSkill.code))
			{
				if(normalSkillListDatum.Count(b => b._skillVO.group_code == a.group_code) != 0)
				{
					continue;
				}

				normalSkillListDatum.Add(new NormalSkillItemData(a));
			}

			_scrollView.Initialize(normalSkillListDatum, true);
		}
	}
}
