/*
 * Master record for one gacha: kind, prices, draw limits, stepper and stopper settings and
 * recommended items, with its open period from TerminableVO. recommended_kind is inferred from the
 * first recommended item and drives filtered_recommended_item_codes. isOpen and remaining_days
 * compare that period with App.Now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Jalriren.Core.AssetBundle;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable]
	public class GachaMasterVO : TerminableVO
	{
		/// <summary>
		/// NONE also stands for a kind that hasn't been inferred yet.
		/// </summary>
		public enum RECOMMENDED_KIND {
			NONE   = 0,
			UNIT   = 1,
			WEAPON = 2,
			SKILL  = 3,
		}

		public const int FREE_GACHA_INTERVAL = 10;
		public const int TUTORIAL_GACHA_CODE = 7;

		/// <summary>
		/// ガチャマスターコード
		/// </summary>
		public int code;

		/// <summary>
		/// ガチャ1:普通、2:ステッパー、3:リトライルーレット、4：選択
		/// </summary>
		public int kind;

		/// <summary>
		/// ガチャ名
		/// </summary>
		public string name;

		/// <summary>
		/// ガチャ説明画像。ゲーム内アセットバンドルパス
		/// </summary>
		public string information_path;

		/// <summary>
		/// 通貨となるアイテムコード
		/// 例)ガチャチケット
		/// </summary>
		public string currency_item_code;

		/// <summary>
		/// 通貨となるアイテムの初期値
		/// </summary>
		public int price;

		/// <summary>
		/// 10連を引く場合の値段
		/// </summary>
		public int ten_shot_price;

		/// <summary>
		/// ガチャ説明
		/// </summary>
		public string description;

		/// <summary>
		/// 一回のコードで引ける回数。0の場合は無限に引ける
		/// </summary>
		public int max_count;

		/// <summary>
		/// ステッパーで選択できる最大値
		/// </summary>
		public int max_step_count;

		/// <summary>
		/// ストッパー越えする場合のステップ
		/// </summary>
		public int stopper_step_count;

		/// <summary>
		/// ストッパー越えする場合の回数
		/// </summary>
		public int stopper_repeat_count;

		/// <summary>
		/// 選択型ガチャで選択できる数
		/// </summary>
		public int select_count;

		/// <summary>
		/// 一日に引ける回数。0の場合は無限に引ける
		/// </summary>
		public int daily_count;

		/// <summary>
		/// ５連を引く場合の値段
		/// </summary>
		public int five_shot_price;

		/// <summary>
		/// 推奨アイテムコードリスト。ユニット/武器/スキルを混在はさせない
		/// </summary>
		public List<string> recommended_item_codes;

		/// <summary>
		/// ガチャタイトルラベルアセットバンドル名。nullの場合は非表示になる。
		/// </summary>
		public string image_name;

		/// <summary>
		/// Keeps only codes whose item kind matches recommended_kind, e.g. WEAPON drops soul and
		/// skill-book codes; for NONE the original list itself is returned, not a copy.
		/// </summary>
		public List<string> filtered_recommended_item_codes {
			get {
				switch (recommended_kind) {
					case RECOMMENDED_KIND.UNIT:
						return recommended_item_codes.Where(a => MasterVO.Instance.ItemMasterDic[a].kind == (int)ItemMasterVO.ITEM_KIND.SOUL).ToList ();
					case RECOMMENDED_KIND.SKILL:
						return recommended_item_codes.Where(a => MasterVO.Instance.ItemMasterDic[a].kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK).ToList ();
					case RECOMMENDED_KIND.WEAPON:
						return recommended_item_codes.Where(a => MasterVO.Instance.ItemMasterDic[a].kind == (int)ItemMasterVO.ITEM_KIND.WEAPON).ToList ();
					default:
						return recommended_item_codes;
				}
			}
		}

		/// <summary>
		/// Only a non-NONE result stays cached, so NONE is worked out again on every read.
		/// </summary>
		private RECOMMENDED_KIND _recommended_kind;
		public RECOMMENDED_KIND recommended_kind {
			get {
				// Inferred from the first code alone: skill book gives SKILL, weapon WEAPON, soul
				// UNIT; an empty list or any other kind leaves NONE.
				if (_recommended_kind == RECOMMENDED_KIND.NONE && recommended_item_codes.Count > 0) {
					var itemCode = recommended_item_codes[0];
					if (MasterVO.Instance.ItemMasterDic[itemCode].kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK) {
						_recommended_kind = RECOMMENDED_KIND.SKILL;
					} else if (MasterVO.Instance.ItemMasterDic[itemCode].kind == (int)ItemMasterVO.ITEM_KIND.WEAPON) {
						_recommended_kind = RECOMMENDED_KIND.WEAPON;
					} else if (MasterVO.Instance.ItemMasterDic[itemCode].kind == (int)ItemMasterVO.ITEM_KIND.SOUL) {
						_recommended_kind = RECOMMENDED_KIND.UNIT;
					}
				}
				return _recommended_kind;
			}
		}

		/// <summary>
		/// A null image_name concatenates as empty, giving the bare prefix.
		/// </summary>
		public string title_label_path {
			get {
				return AssetBundlePaths.gacha_title_label + image_name;
			}
		}

		/// <summary>
		/// ステッパー可能な場合はtrue
		/// </summary>
		public bool stepable {
			get {
				return max_step_count > 1;
			}
		}

		/// <summary>
		/// 引けるカウンターが設定されている場合はtrue
		/// </summary>
		public bool countable {
			get {
				return max_count >= 1;
			}
		}

		/// <summary>
		/// Both bounds are inclusive.
		/// </summary>
		public bool isOpen {
			get {
				var now = App.Now;

				return beginningAt <= now && now <= endAt;
			}
		}

		/// <summary>
		/// 残り日にち。
		/// 無期限の場合は-1を返す
		/// </summary>
		public int remaining_days {
			// endAt equal to DateTime.MaxValue marks a gacha with no end.
			get {
				if (endAt == DateTime.MaxValue) {
					return -1;
				}
				// Partial days round up: 1.2 days left gives 2, 0.5 gives 1; after the end it is 0
				// or negative, e.g. 1.5 days past gives -1.
				return (int)Math.Ceiling(
					(endAt - App.Now).TotalDays
				);
			}
		}
	}
}
