/*
 * Master data for clan rewards unlocked at point thresholds. GetNextClanRewardMaster picks the
 * next reward given the highest point total already claimed.
 */
using System;
using LitJson;
using System.Collections.Generic;
using UniLinq;

namespace Jalriren.VO
{
	[Serializable]
	public class ClanRewardMasterVO
	{
		public string code; 	// クラン報酬コード
		public string clan_battle_code; // クラン戦コード
		public int total_point;	// ポイント
		public int repeat_point;		// リピートポイント
		
		private List<ClanRewardItemMasterVO> _clanRewardItemMasterVOs;
		/// <summary>
		/// Cached after the first lookup. An empty list is cached too, since FindAll never returns
		/// null.
		/// </summary>
		public List<ClanRewardItemMasterVO> clanRewardItemMasterVOs { 
			get {
				return this._clanRewardItemMasterVOs = 
					this._clanRewardItemMasterVOs ?? MasterVO.Instance.clan_reward_item_masters.FindAll(a=>a.clan_reward_code == this.code);
			}
		}

		public static ClanRewardMasterVO GetNextClanRewardMaster(string clanBattleCode, int lastReceivePoint){
			IOrderedEnumerable<ClanRewardMasterVO> clenaRewardMasterOrder =
				MasterVO.Instance.clan_reward_masters.Where(a => a.clan_battle_code == clanBattleCode).OrderBy(a => a.total_point);
			
			// Max throws InvalidOperationException when the clan battle has no reward masters.
			// Example: with thresholds 100, 300 and 500, a lastReceivePoint of 300 returns the 500
			// reward. At 500 or more, it returns the lowest threshold with repeat_point above
			// zero, or null if there is none.
			if(clenaRewardMasterOrder.Max(a => a.total_point) <= lastReceivePoint){
				// 全て受け取り済みの場合
				// その中からリピートのみを返してやる

				return clenaRewardMasterOrder.FirstOrDefault(a => a.repeat_point > 0);

			} else {
				// まだ受け取れる報酬があるなら、次の報酬を返す
				
				foreach(ClanRewardMasterVO rewardMaster in clenaRewardMasterOrder){
					// The comparison is strictly greater, so a threshold equal to lastReceivePoint
					// counts as already received.
					if(rewardMaster.total_point > lastReceivePoint){
						return rewardMaster;
					}
				}
				
				return null;
			}
		}
	}
}
