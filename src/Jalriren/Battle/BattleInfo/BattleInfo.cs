/*
 * Plain data classes for battle messages, with snake_case fields. BattleAction keeps its payload
 * as raw LitJson JsonData whose shape depends on info_type, and the classes after it describe
 * those payloads along with units, buffs, items and stance notices. Buff is what BattleBuffFrame
 * receives: start decides whether an icon is added or removed, while kind, the buff flag and attr
 * decide which icon it shares.
 */
using System.Collections.Generic;
using LitJson;
using Jalriren.VO;

namespace Jalriren.Battle.BattleInfo
{
    public abstract class InfoBase
    {
        /// <summary>
        /// Shared by ActionInfo, HotDotInfo and HpBurstInfo.
        /// </summary>
        public int battle_message_id;
    }
    /// <summary>
    /// バトルにおける攻撃・魔法・アビリティ発動・使用アイテム情報
    /// </summary>
    public class BattleAction
    {
        public string info_type;
        /// <summary>
        /// Left unparsed here; how it is read depends on info_type.
        /// </summary>
        public JsonData info;

        public List<PlayerAction> player_actions;
    }

    public class PlayerAction
    {
        public int player_id;
        public double special_point;
    }

    //////////////////////////////////
    // BattleAction.info_type 依存
    //////////////////////////////////
    public class ActionInfo : InfoBase
    {
        public ActionDetail action;
        public List<Unit> targets;
        public Unit actor;

        public List<Item> items;
    }

    public class HotDotInfo : InfoBase
    {
        public int value;

        public Unit actor;
    }

    public class HpBurstInfo : InfoBase
    {
        public int value;

        public Unit actor;

        public string ability_name;
    }

    /// <summary>
    /// Pairs a player id with a target index.
    /// </summary>
    public class NextAutoTargetInfo
    {
        public int player_id;
        public int target_index;
    }

    public class SyncItemInfo
    {
        public int player_id;
        /// <summary>
        /// Carries a player's full item list.
        /// </summary>
        public List<Item> items;
    }


    public class PlayerDetail
    {
        public int player_id;
        public int party_index;
        public int target_index;
        public string party_type;
        public string name;
        public bool waiting;
		public List<Unit> units;
		public double special_point;
		public bool knockback;
		public int in_out_status;
        public List<Item> items;
    }

    public class ActionDetail
    {
        public string action;
        public string name;
        public int code;
        public bool magic_flg;
        public bool stance;
    }

    public class Unit
    {
        public int unit_type;           // 1：味方、2：敵
        public int id;
        public int battle_index;        // バトル中においてのユニット毎、一意な値
        public int party_index;         // unit_type == 1で１～５、unit_type == 2で６～１０
        public int until_next_turn;     // 次のターンまでの時間(msec)
        public int atb_total_msec;      // atbゲージの総量(msec)
        public int real_hp;
        public int real_mp;
        public int real_barrier_hp;
        public int max_barrier_hp;
        public int max_hp;
        public int max_mp;
        public int sp;
        /// <summary>
        /// A unit carries its current buffs as full Buff objects.
        /// </summary>
        public List<Buff> buffs;
        public List<Ability> ability_info;
		public List<Effect> effect_infos;
		public int pos;
        public int hate_unit_id;
        public double unixTime;
        public int break_hp;
        public int max_break_hp;
    }

    public class Ability
    {
        public int code;
        public int left_msec;

        /// <summary>
        /// A parameterless constructor is kept next to the two-argument one, so an Ability can be
        /// created empty and filled in field by field.
        /// </summary>
        public Ability()
        {

        }

        public Ability(int code,int left_msec)
        {
            this.code = code;
            this.left_msec = left_msec;
        }
    }

	public class Effect
	{
		public string effect_name;
		/// <summary>
		/// These are lists, so one effect can carry several HP, MP or barrier changes.
		/// </summary>
		public List<int> hp_value;
		public List<int> mp_value;
        public List<int> barrier_hp_value;
        public int hp_type;	//hpの増減タイプ //0:パラメータ計算式での攻撃 1:既知の計算式による攻撃 2:回復量/ダメージ指定
		public int mp_type; //先ほどのhp_typeと同じものをmpに書いたもの
		public string name; //当てたとき出すテキスト
		public int ability_kind;
		public bool critical;
		public bool double_flg;
		public bool counter_flg;
		public bool cover_flg;
        public bool miss;
    }
	
    public class Item
    {
        public int code;
        public int left_msec;
        public int num;
        /// <summary>
        /// Nullable, so a missing unit id stays null instead of becoming 0.
        /// </summary>
        public int? unit_id;
    }

    public class Buff
    {
        public int kind;
        /// <summary>
        /// True sends the buff to BattleBuffFrame's BuffStart, and false sends it to BuffEnd.
        /// </summary>
        public bool start;
        /// <summary>
        /// Compared together with kind and attr when looking for an icon to share.
        /// </summary>
        public bool buff;
        public int attr;
        public int level;
        /// <summary>
        /// Passed to UpdateBuffValue when a matching icon already exists.
        /// </summary>
        public int value;
        public Unit actor;

        /// <summary>
        /// Looks the name up from kind on every read, with nothing cached.
        /// </summary>
        public string kindName
        {
            get
            {
                return ActiveAbilityEffectMasterVO.BuffKindNameFor(kind);
            }
        }
        public string kindDesription
        {
            get
            {
                return ActiveAbilityEffectMasterVO.BuffKindDescriptionFor(kind);
            }
        }

        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<int> exAttrList = new List<int>();
    }

    public class Knockback
    {
        /// <summary>
        /// Carries a full PlayerDetail, not just a player id.
        /// </summary>
        public PlayerDetail player_info;
        public int enemy_battle_index;
        public int hate_top_unit_id;
    }

    public class Stamp
    {
        public string stamp_name;
        public int player_id;
        public bool in_battle;
    }

    public class Combo
    {
        public int code;
        public string name;
        /// <summary>
        /// Lists the participating units by id, with damage given per battle index.
        /// </summary>
        public List<int> unit_ids;
        public List<ComboDamage> damages;
        public List<Unit> target_unit_infos;
    }

    public class ComboDamage
    {
        public int battle_index;
        public int damage;
    }

    public class FailedInfo
    {
        public Unit actor;      // ユニット情報
        public string rejected_cmd;   // "skill", "magic", "ability", "item"のうちのどれか
        public string message;
    }

    /// <summary>
    /// ユニットの発動予告情報
    /// </summary>
    public class StancePrepareInfo
    {
        /// <summary>
        /// 予告で使うユニットのバトルインデックス
        /// </summary>
        public int battle_index;
        /// <summary>
        /// ユニットが発動する技の名称
        /// </summary>
        public string name;
        /// <summary>
        /// ユニットの発動予告時のブレイクゲージ
        /// </summary>
        public int break_hp;
        /// <summary>
        /// 予告ユニットが狙う対象。味方なら１〜５、敵なら６〜１０。
        /// </summary>
        public List<int> share_targets;
    }

    /// <summary>
    /// 発動予告をキャンセルしたときの情報
    /// </summary>
    public class StancePreventInfo
    {
        /// <summary>
        /// 予告で使うユニットのバトルインデックス
        /// </summary>
        public int battle_index;
        /// <summary>
        /// ブレイク状態によるキャンセルならTrue
        /// </summary>
        public bool break_flg;
    }
}
