/*
 * Holds a story's metadata and its ordered scene list, along with the story-type constants and
 * in-place placeholder substitution across the scene messages.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Jalriren.VO
{
	public class StoryVO
	{
		public const int STORY_TYPE_JOB = 1;
		public const int STORY_TYPE_QUEST = 2;
		public const int STORY_TYPE_ENEMY_POP = 3;
		public const int STORY_TYPE_OTHER = 4;

		public int id ;
		public int code ;
		public int story_type;
		public string title;
		public int reward_power;
		public List<Dictionary<string, string>> open_areas;
		public List<SceneVO> sceneVOs = new List<SceneVO>();
		public bool skip_dialog_flg;

		public StoryVO() :
		base() {
		}

		/// <summary>
		/// A story counts as rewarding only when reward_power is strictly positive, so zero or
		/// negative values report false.
		/// </summary>
		public bool is_achieve_reward {
			get{ return this.reward_power > 0; }
		}

		// 文字列置換
		public void ReplaceWordAll(string old_word , string new_word){
			// Only the parenthesised form "(" + old_word + ")" is replaced, and scenes with a null
			// message are skipped. For example, "Hi (player)!" with old_word "player" and new_word
			// "Hero" becomes "Hi Hero!".
			this.sceneVOs.ForEach(delegate(SceneVO sceneVO) {
				if(sceneVO.message != null) sceneVO.message = sceneVO.message.Replace("("+old_word+")" , new_word);
			});
		}
	}
}
