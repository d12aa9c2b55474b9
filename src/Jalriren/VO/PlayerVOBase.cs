/*
 * Holds the player fields shared with views of other players, and derives limits, clan state and
 * icon paths from them by looking up the global master data. The rank selects a PlayerRankMasterVO
 * that supplies max_ap and the overridable max_unit_cost. The login timestamp string is parsed on
 * first read and cached. Clan membership is inferred from a non-empty clan_code. The serialization
 * callbacks here do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalriren.Extensions;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using UniLinq;
using System;

namespace Jalriren.VO
{
	/// <summary>
	/// ユーザー情報(プレイヤー以外に送る情報)
	/// 変に他と差分が無いように調整すると、@player["guild"]みたいな参照を誰かがしてしまうので一見不要に見えるが無くせない
	/// </summary>
	[System.Serializable]
	public class PlayerVOBase : BaseVO, ISerializationCallbackReceiver
	{
		public string name;
		public string display_id;
		public int rank;
		public string last_accessed_at;
		public string last_login_at;
		public int guild_id;
		public string guild_name;
		public string favorite_unit_code;
		public int group; // 1: シキヒメ帝都、2: イザナミ帝都(プレゼント受け取りで内部的に必要)
		public string clan_code;
		public int clan_point;
		public int clan_contribution_point;
		public bool inspected; // NOTE: サーバー視点で調査ずみ、サーバー側にしか使わない
		public bool ready;
		public bool ghost;
		public string title_code; // NOTE: アバターコード

		public string favoriteUnitChipPath { get { return MasterVO.Instance.UnitMasterDic[favorite_unit_code].chip_path; } }
		PlayerRankMasterVO master { get { return MasterVO.Instance.PlayerRankMasterDic[rank]; } }
		/// <summary>
		/// max_ap and max_unit_cost fall back to 0 when the rank lookup yields null.
		/// </summary>
		public int max_ap { get { return master != null ? master.max_ap : 0; } }
		public virtual int max_unit_cost { get { return master != null ? master.max_unit_cost : 0; } }

		/// <summary>
		/// DateTime.MaxValue marks the value as not parsed yet. After the first read it holds
		/// either the parsed time or MinValue.
		/// </summary>
		DateTime lastLoginAtAsDate = DateTime.MaxValue;
		/// <summary>
		/// 最終ログイン時間
		/// </summary>
		/// <value>The date time.</value>
		public DateTime last_login_at_date_time
		{
			get
			{
				if (lastLoginAtAsDate == DateTime.MaxValue)
				{
					// A null or unparsable last_login_at caches MinValue, so later reads do not
					// retry even if the string changes.
					if (!DateTime.TryParse(last_login_at, out lastLoginAtAsDate))
					{
						lastLoginAtAsDate = DateTime.MinValue;
					}
				}
				return lastLoginAtAsDate;
			}
		}

		public void UpdateGuildInfo(int a_guild_id, string a_guild_name)
		{
			guild_id = a_guild_id;
			guild_name = a_guild_name;
		}

		/// <summary>
		/// クランに所属してるか
		/// </summary>
		/// <value><c>true</c> if belong to clan; otherwise, <c>false</c>.</value>
		public bool belongToClan { get { return !string.IsNullOrEmpty(clan_code); } }
		/// <summary>
		/// 開催中大戦クランを選択しているか
		/// </summary>
		/// <value><c>true</c> if not select clan; otherwise, <c>false</c>.</value>
		public bool notSelectCurrentClanYet { get {
			// Only the first available clan battle is considered, and with none running the answer
			// is false.
			ClanBattleMasterVO currentClanBattle = MasterVO.Instance.clan_battle_masters.FirstOrDefault(a => a.IsAvailable());
			if (currentClanBattle == null) return false;
			// The rank check uses the current player in App.core, not this object's rank field.
			if (App.core.playerVO.rank < App.core.gameInfoVO.unlock_clan_rank) return false;
			List<ClanMasterVO> currentClans = MasterVO.Instance.clan_masters.FindAll(a => a.clan_battle_code == currentClanBattle.code);
			// The result is true only when a battle is running, the player meets the unlock rank,
			// and clan_code is not among the clans of that battle.
			if (currentClans.Exists(a => a.code == clan_code)) return false;
			return true;
		} }

		public string favorite_icon_path { get { return AssetBundlePaths.face_icon_path + UnitMasterVO.ImageName (favorite_unit_code); } }

		public void OnBeforeSerialize() { }

		public void OnAfterDeserialize() { }
	}
}
