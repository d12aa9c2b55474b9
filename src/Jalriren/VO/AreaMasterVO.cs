/*
 * Describes one area of the world map as master data, and derives its quest and tower lists,
 * world-map visibility and open state from shared master data and player data. The quest and tower
 * lists are filtered by area code once and cached in non-serialized fields, and the quest counts
 * are cached in plain int fields. GetSubStoryUnitCode takes a 1-based index into the distinct unit
 * codes of the area's sub-story quests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using UniLinq;

namespace Jalriren.VO
{
	[Serializable()]
	public class AreaMasterVO : TerminableVO
	{
		public string code;

		public string name;

		public string image_name;

		public int kind;
		public enum Kinds
		{
			Quest = 1,
			Tower = 2,
			Event = 3,
		}

		public Vector2 pos { get { return new Vector2(x, y); } }

		public int x;

		public int y;

		public bool isOpen
		{
			get
			{
				var now = App.Now;
				// Both bounds are inclusive, so the area counts as open at exactly beginningAt and
				// at exactly endAt.
				return beginningAt <= now && now <= endAt;
			}
		}

		public bool isDispOnWorld
		{
			get
			{
				// The area is shown only once the player's area list holds an entry with this
				// code.
				var areaVO = App.core.playerVO.areas.Find(a => a.area_code == code);
				return areaVO != null;
			}

		}

		public string image_path
		{
			get
			{
				return AssetBundlePaths.area_symbol_path + image_name;
			}
		}

		public string bg_image_path
		{
			get
			{
				return AssetBundlePaths.area_symbol_bg_path + image_name;
			}
		}

		public string first_story_code;

		public string reward_code;

		public int reward_amount;
		public const int REWARD_NUM = 3;

		[NonSerialized]
		private List<QuestMasterVO> _questMasterVOs;
		public List<QuestMasterVO> questMasterVOs
		{
			get
			{
				return _questMasterVOs ??
					(_questMasterVOs = MasterVO.Instance.quest_masters.FindAll(a => a.area_code == code));
			}
		}

		[NonSerialized]
		private List<TowerMasterVO> _towerMasterVOs;
		public List<TowerMasterVO> towerMasterVOs
		{
			get
			{
				return _towerMasterVOs ??
					(_towerMasterVOs = MasterVO.Instance.tower_masters.FindAll(a => a.area_code == code));
			}
		}

		private int _containFreeQuestNum;
		private int _containSubStoryQuestNum;

		/// <summary>
		/// フリールーム含む1人で入場して遊べるクエストの数。フリールーム含む
		/// </summary>
		/// <value>The contain solo quest number.</value>
		public int containSoloQuestNum
		{
			get
			{
				// Zero doubles as the not-yet-computed marker, so an area with no matching quests
				// runs the query again on every read.
				if (_containFreeQuestNum == 0)
				{
					_containFreeQuestNum = questMasterVOs.Where(a => (
																		   (a.kind == (int)QuestMasterVO.KIND.FREE ||
																		   a.kind == (int)QuestMasterVO.KIND.MAIN) &&
																		   !a.isWeeklyQuest()
					                                           )).Count();
				}
				return _containFreeQuestNum;
			}
		}

		/// <summary>
		/// サブストーリークエストの数
		/// </summary>
		/// <value>The contain sub story quest number.</value>
		public int containSubStoryQuestNum
		{
			get
			{
				if (_containSubStoryQuestNum == 0)
				{
					_containSubStoryQuestNum = questMasterVOs.Where(a => (
																		   a.kind == (int)QuestMasterVO.KIND.SUB
					                                           )).Count();
				}
				return _containSubStoryQuestNum;
			}
		}

		/// <summary>
		/// サブストーリークエストのユニットコードを取得（並び順はマスターデータの定義順）
		/// </summary>
		public int GetSubStoryUnitCode(int index)
		{
			var subStoryQuests = this.questMasterVOs
				.Where(a => a.kind == (int)QuestMasterVO.KIND.SUB);
			var subStoryUnitCodes = subStoryQuests
									.Select(a => a.unit_code)
									.Distinct()
									.ToList();
			// The index is 1-based. For sub-story unit codes 5, 5 and 8, the distinct list is [5,
			// 8], so index 2 returns 8 and index 3 returns -1.
			if (subStoryUnitCodes.Count >= index)
			{
				return subStoryUnitCodes[index - 1];
			}
			else
			{
				return -1;
			}
		}
	}
}
