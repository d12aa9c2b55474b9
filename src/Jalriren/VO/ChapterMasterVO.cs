/*
 * Master data for story chapters, plus static helpers that navigate chapter_masters and
 * quest_masters. GetCurrentChapter finds the first chapter of an episode that still has an
 * uncleared quest. GetChapter resolves a part and chapter pair, rolling over into the neighbouring
 * part when needed. questMasters and IsClear link a chapter to its quests through chapter_code.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using Jalriren.VO;

namespace Jalriren.VO
{
	[Serializable]
	public class ChapterMasterVO
	{	
		public enum EPISODE_KIND {
			COMMON = 0,
			SAMAEL = 1,
			BEELZEBUB = 2,
			AZAZEL = 3,
			SATANAEL = 4,
			SUB = 999,
		}

		public string code;			// マスタコード
		public string title;		// エピソードのタイトル		
		public string summary;		// エピソードのサマリー
		
		public int episode;			// エピソード
		public int part;			// パート
		public int chapter;			// チャプター
		public string sub_story_unit_code;
		
		/// <summary>
		/// 現在のエピソードで最終的に開かれたチャプターを返す
		/// </summary>
		/// <returns>The current chapter.</returns>
		/// <param name="episode_kind">Episode kind.</param>
		/// <param name="withoutLastChapter">チュートリアルではラスチャを出してはいけないようなので追加したフラグ</param>
		/// <param name="unitCode">クラン戦では、パート4へはUnitCodeの挿入が必要なので追加</param>
		public static ChapterMasterVO GetCurrentChapter(int episode_kind,
		                                                bool withoutLastChapter = false,
		                                                string unitCode = "") {
			// エピソードパート中のチャプターマスタを取り出す
			List<ChapterMasterVO> chapters = MasterVO.Instance.chapter_masters.FindAll(a => a.episode == episode_kind && a.sub_story_unit_code == unitCode);
			// Chapters are checked in chapter_masters order, and the first one with any uncleared
			// quest wins; a chapter with no quests never matches. If none matches, the fallback
			// returns the last filtered chapter. That fallback throws ArgumentOutOfRangeException
			// when the filter found no chapters.
			foreach (ChapterMasterVO chapterVO in chapters) {
				//チャプター中のクエスト一覧
				if (MasterVO.Instance.quest_masters.Exists(a=> a.chapter_code == chapterVO.code && !a.isCleared)) {
					return chapterVO;
				}
			}
			
			// チャプターが見つからない時は最後のチャプターを返す
			return withoutLastChapter ? null : chapters[chapters.Count - 1];
		}
		
		/// <summary>
		/// Part 1 is matched against episode 0; every other part is matched against the given
		/// episode.
		/// </summary>
		public static ChapterMasterVO GetChapter(int part, int chapter, int episode, string sub_story_unit_code = "" ) {
			// Chapter 0 means the last chapter of the previous part. For example, part 3 chapter 0
			// returns the last entry with part 2.
			if (chapter == 0) {
				part -= 1;
				return MasterVO.Instance.chapter_masters.FindLast(a=>a.part == part && a.episode == (part != 1 ? episode : 0));
			}
			
			// When the part has no chapter numbered at or above the request, the lookup rolls over
			// to the first entry of the next part. For example, part 2 chapter 9, when part 2 ends
			// at 5, returns part 3's first entry. Neither rollover branch filters by
			// sub_story_unit_code.
			if (MasterVO.Instance.chapter_masters.Count(a=>a.part == part && a.chapter >= chapter && a.episode == (part != 1 ? episode : 0)) == 0) {
				part += 1;
				return MasterVO.Instance.chapter_masters.Find(a=>a.part == part && a.episode == (part != 1 ? episode : 0));
					
			}
			
			return MasterVO.Instance.chapter_masters.Find(a=>a.part == part && a.chapter == chapter && a.episode == (part != 1 ? episode : 0)
				&& a.sub_story_unit_code == sub_story_unit_code);
		}
		
		/// <summary>
		/// Only main and sub quests belong to this chapter.
		/// </summary>
		public List<QuestMasterVO> questMasters {
			// Rebuilt on every access by scanning all quest masters.
			get {
				return MasterVO.Instance.quest_masters.FindAll(a=>(a.kind == (int)VO.QuestMasterVO.KIND.MAIN || a.kind == (int)VO.QuestMasterVO.KIND.SUB)
                    && a.chapter_code == this.code);
			}
		}
		
		public string episodeName {
			get {
				// Episode values without a case, including COMMON and SUB, give an empty string.
				switch ((ChapterMasterVO.EPISODE_KIND)episode) {
					case ChapterMasterVO.EPISODE_KIND.SAMAEL: return "サマエル";
					case ChapterMasterVO.EPISODE_KIND.BEELZEBUB: return "ベルゼブブ";
					case ChapterMasterVO.EPISODE_KIND.AZAZEL : return "アザゼル";
					case ChapterMasterVO.EPISODE_KIND.SATANAEL : return "サタナエル";
					default : return string.Empty;
				}	
			}
		}

		// チャプタークリア判定
		public bool IsClear() {
			// A chapter with no quests counts as cleared, because Exists finds nothing.
			bool isClear = !MasterVO.Instance.quest_masters.Exists(a=> a.chapter_code == code && !a.isCleared);
			return isClear;
		}

	}
}
