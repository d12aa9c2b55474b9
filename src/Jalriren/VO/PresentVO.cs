/*
 * Models the present box. PresentResultVO carries receivable and received presents, the page count
 * and reward items. PresentVO tracks whether a single present can still be claimed. A present
 * counts as received once the server fills received_at or Receive stamps the local time, and until
 * then receivedAt reads MinValue.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalriren.Extensions;
using Jalriren.Core;
using System;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
	public class PresentResultVO
	{
	public List<PresentVO> receivable_present_boxes; // 受け取り可能プレゼント
	public List<PresentVO> received_present_boxes; //受け取り済みプレゼント

	public List<RewardItemVO> reward_items;

	public int max_page; // 総頁数

		public void AddToPlayer()
		{
			if(reward_items == null) return;
			// Each reward item applies itself to the player, and a null list is skipped.
			reward_items.ForEach(a => a.AddToPlayer ());
		}
	}

	/// <summary>
	/// プレゼント
	/// </summary>
	[System.Serializable]
	public class PresentVO
	{
		public int id;
		public string subject; // 件名
		public string attach_code; // アイテム種別に応じたコードが入る(フェイスアイテム/チケット १-ジム/紅真球…)
		public int attach_num; // わかりません？多分使ってない
		public string attach_name; // 常に入っている事にしておく(チケット １-シキヒメ東/道着…)
		public string time_limit_words; // 期間の文字列(～５月??日まで)
		public string received_at;

		/// <summary>
		/// 取得日時
		/// </summary>
		private DateTime? _receivedAt;
		public DateTime receivedAt { 
			get { 
				if (CanReceive())
				{
					return DateTime.MinValue;
				}
				else
				{
					// Parses received_at once and caches it. After Receive, the cached local time
					// is returned instead.
					return (DateTime)(_receivedAt = _receivedAt ?? received_at.ToDateTime ());
				}
			} 
		}

		private ItemMasterVO _itemMasterVO = null;
		public ItemMasterVO itemMasterVO
		{
			get { return _itemMasterVO = _itemMasterVO ?? MasterVO.Instance.ItemMasterDic[attach_code]; }
		}

		public bool CanReceive()
		{
			return received_at.IsNullOrEmpty () && _receivedAt == null;
		}

		public void Receive()
		{
			_receivedAt = App.Now;
		}
	}
}
