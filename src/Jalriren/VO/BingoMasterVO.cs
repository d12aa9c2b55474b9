/*
 * Master definition of a bingo card: its cells, its title image, and item code and amount pairs
 * for completing the whole card and each of eight lines. rewardDataList gathers those pairs into
 * one list whose positions match the REWARD_PLACE values, so a REWARD_PLACE cast to int indexes
 * its reward.
 */
using System;
using LitJson;
using Jalriren.Core.AssetBundle;
using System.Collections.Generic;

namespace Jalriren.VO
{

	[Serializable]
	public class BingoMasterVO : TerminableVO
	{
		/// <summary>
		/// Each value is the index of its entry in rewardDataList; ALL is the full-card reward at
		/// index 0.
		/// </summary>
		public enum REWARD_PLACE {
			ALL = 0,
			LEFT_COLUMN = 1,
			CENTER_COLUMN = 2,
			RIGHT_COLUMN = 3,
			SLASH = 4,
			TOP_ROW = 5,
			CENTER_ROW = 6,
			BOTTOM_ROW = 7,
			BACKSLASH = 8,
		}

		/// <summary>
		/// Pairs a reward item code with its amount.
		/// </summary>
		public class RewardData {
			public int code;	// 報酬アイテムコード
			public int amount;

			public RewardData(int code, int amount) {
				this.code = code;
				this.amount = amount;
			}
		}

		public int code; 			//ビンゴコード
		public string title; 		//関連するタイトル
		public string image_name;
		public List<BingoCellMasterVO> cells;		// ビンゴセルリスト

		// 報酬
		public int reward_item_code;
		public int reward_item_amount;
		
		// 　各列
		public int left_column_reward_item_code;		
		public int left_column_reward_item_amount;
		public int center_column_reward_item_code;		
		public int center_column_reward_item_amount;
		public int right_column_reward_item_code;		
		public int right_column_reward_item_amount;
		public int slash_reward_item_code;		
		public int slash_reward_item_amount;
		
		// 　各行
		public int top_row_reward_item_code;	
		public int top_row_reward_item_amount;
		public int center_row_reward_item_code;		
		public int center_row_reward_item_amount;
		public int bottom_row_reward_item_code;		
		public int bottom_row_reward_item_amount;
		public int backslash_reward_item_code;	
		public int backslash_reward_item_amount;

		private List<RewardData> _rewardDataList;

		/// <summary>
		/// Prefixes image_name with the bingo title asset directory.
		/// </summary>
		public string image_path {
			get {
				return AssetBundlePaths.bingo_title_path + image_name;
			}
		}

		/// <summary>
		/// Built once, on first access, from the field values at that moment; later field changes
		/// are not reflected. The order is: full card, left, center and right columns, slash, top,
		/// center and bottom rows, backslash.
		/// </summary>
		public List<RewardData> rewardDataList {
			get {
				this._rewardDataList = this._rewardDataList ?? new List<RewardData>(){
					new RewardData(this.reward_item_code, this.reward_item_amount),
					new RewardData(this.left_column_reward_item_code, this.left_column_reward_item_amount),
					new RewardData(this.center_column_reward_item_code, this.center_column_reward_item_amount),
					new RewardData(this.right_column_reward_item_code, this.right_column_reward_item_amount),
					new RewardData(this.slash_reward_item_code, this.slash_reward_item_amount),
					new RewardData(this.top_row_reward_item_code, this.top_row_reward_item_amount),
					new RewardData(this.center_row_reward_item_code, this.center_row_reward_item_amount),
					new RewardData(this.bottom_row_reward_item_code, this.bottom_row_reward_item_amount),
					new RewardData(this.backslash_reward_item_code, this.backslash_reward_item_amount),
				};

				return this._rewardDataList;
			}
		}

	}
}
