/*
 * Master data for a clan battle, with its selection window parsed lazily from strings.
 * isAbleSelect checks the player's last login time against that window. GetShowClanMaster picks
 * which clan battle to display: the first for which IsAvailable(default(DateTime)) is true, or
 * else the one with the latest endAt among those already ended.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UniLinq;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable]
	public class ClanBattleMasterVO : TerminableVO {
		public string code;							// クラン戦コード
		public string ranking_category_code;		// クランランキングのカテゴリコード
		public string personal_ranking_category_code;		// 個人ランキングのカテゴリコード
		public List<string> achievement_codes = new List<string>(); 		// クラン戦受注用の問題コード
		public string select_beginning_at;			// クラン戦開始日時
		public string select_end_at;				// クラン戦終了日時
		public int story_code_before_select;		// そのクラン戦への受注前のストーリーのコード

		/// <summary>
		/// MaxValue means "not parsed yet". A failed parse stores MinValue, which opens the start
		/// of the window and stops further parsing.
		/// </summary>
		private DateTime selectBeginningAsDate = DateTime.MaxValue;
		public DateTime select_beginning_at_date_time {
			get {
				if (this.selectBeginningAsDate == DateTime.MaxValue &&
					!DateTime.TryParse(this.select_beginning_at, out this.selectBeginningAsDate)) {
					this.selectBeginningAsDate = DateTime.MinValue;
				}
				return this.selectBeginningAsDate;
			}
		}
		/// <summary>
		/// MinValue means "not parsed yet". A failed parse stores MaxValue, which leaves the window
		/// open-ended.
		/// </summary>
		private DateTime selectEndAsDate = DateTime.MinValue;
		public DateTime select_end_at_date_time {
			get {
				if (this.selectEndAsDate == DateTime.MinValue &&
					!DateTime.TryParse(this.select_end_at, out this.selectEndAsDate)) {
					this.selectEndAsDate = DateTime.MaxValue;
				}
				return this.selectEndAsDate;
			}
		}
		
		/// <summary>
		/// Random clan battles have neither window string set, and isAbleSelect returns false for
		/// them.
		/// </summary>
		public bool isRandomClanBattle {
			get {
				return string.IsNullOrEmpty(this.select_beginning_at) && string.IsNullOrEmpty(this.select_end_at);
			}
		}

		/// <summary>
		/// Both ends are inclusive, and the check uses the player's last login time rather than the
		/// current clock.
		/// </summary>
		public bool isAbleSelect {
			get {
				if(!this.isRandomClanBattle) {
					DateTime appNowTime = App.core.playerVO.last_login_at_date_time;
					return (appNowTime.CompareTo(this.select_beginning_at_date_time) >= 0) && (App.core.playerVO.last_login_at_date_time.CompareTo(this.select_end_at_date_time) <= 0);
				} else {
					return false;
				}
			}
		}

		public List<ClanMasterVO> clanMasters {
			get {
				return MasterVO.Instance.clan_masters.FindAll(a=>a.clan_battle_code == this.code);
			}
		}

		// 表示対象のクラン戦マスターのみ
		// 現在受注可能なクラン戦 → 現在発注中のクラン戦 → 新しい順
		public static ClanBattleMasterVO GetShowClanMaster(){
			// 優先度１・受注可能なクラン戦状態のもの
			ClanBattleMasterVO ableSelectClanMaster =
				MasterVO.Instance.clan_battle_masters.FirstOrDefault(a => a.IsAvailable(default(DateTime)));
			if(ableSelectClanMaster != null) {
				return ableSelectClanMaster;
			} else {
				// 優先度２・発注中のクラン戦状態のもの 一番end_atが遅い（＝選択可能になっている（＝指名予約していない）クラン戦で一番最新）
				List<ClanBattleMasterVO> alreadySelectClanMaster =
					MasterVO.Instance.clan_battle_masters.FindAll(a => a.endAt < App.Now);

				// FindAll never returns null, so the count check is what handles the case where
				// nothing has ended.
				if(alreadySelectClanMaster != null && alreadySelectClanMaster.Count > 0) {
					// Returns the first master, in list order, whose endAt equals the latest end
					// time.
					DateTime latestEndTime = alreadySelectClanMaster.Max(a => a.endAt);
					return alreadySelectClanMaster.FirstOrDefault(a => a.endAt == latestEndTime);
				} else {
					return null;
				}
			}
		}
	}
}
