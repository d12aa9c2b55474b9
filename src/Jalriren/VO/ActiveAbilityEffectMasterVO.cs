/*
 * Describes one effect of an active ability as serializable master data: its effect kind and
 * target kind are stored as plain ints, alongside bonus attribute lists and static tables that
 * turn buff kind ids into Japanese display names and descriptions. The lookup methods cast an int
 * to BuffKinds and return a fixed fallback label when the table has no entry, so callers may pass
 * any id. Two read-only properties classify the effect by pairing target_kind with kind, and
 * return true only for single-target effects of listed kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalriren.VO
{
	[Serializable()]
	public class ActiveAbilityEffectMasterVO
	{
		// 効果種別
		public enum Kinds
		{
			Attack = 1, // 攻撃
			Heal = 3, // 回復
			Drain = 4, // 攻撃(吸収)
			Regene = 7, // 通常バフ
			Detox = 13, // デトックス
			Cure = 49, // キュア
			CriticalAttack = 51, // 連撃
		}

		/// <summary>
		/// Holds a Kinds value as a raw int; a number not defined in Kinds is kept as is and simply
		/// matches none of the comparisons below.
		/// </summary>
		public int kind;

		// 対象種別
		public enum TargetKinds
		{
			Invalid = 0,
			AllyOne = 1,
			AllyParty = 2,
			AllyAll = 3,
			AllySelf = 4,
			AllyDead = 6,
			AllyPartyDead = 7,
			AllyAllDead = 8,
			EnemyOne = 11,
			EnemyParty = 12,
			EnemyAll = 13,
			EnemyRandom = 19,
		}

		/// <summary>
		/// Has an entry for every TargetKinds member; the dead-target variants reuse the labels of
		/// their living counterparts, so a label alone does not tell them apart.
		/// </summary>
		public static readonly Dictionary<TargetKinds, string> TargetKindNames = new Dictionary<TargetKinds, string>(){
			{TargetKinds.Invalid, "なし"},
			{TargetKinds.AllyOne, "味方単体"},
			{TargetKinds.AllyParty, "自パーティ"},
			{TargetKinds.AllyAll, "味方全体"},
			{TargetKinds.AllySelf, "自分"},
			{TargetKinds.AllyDead, "味方単体"},
			{TargetKinds.AllyPartyDead, "自パーティ"},
			{TargetKinds.AllyAllDead, "味方全体"},
			{TargetKinds.EnemyOne, "敵単体"},
			{TargetKinds.EnemyAll, "敵全体"},
			{TargetKinds.EnemyParty, "敵パーティ"},
			{TargetKinds.EnemyRandom, "敵ランダム"},
		};

		/// <summary>
		/// A new instance starts as AllyOne, which is the only target that isHealAllBuffTarget
		/// accepts.
		/// </summary>
		public int target_kind = (int)TargetKinds.AllyOne;

		// バフ種別
		public enum BuffKinds
		{
			Resist = 2,
			TargetRatio = 6, // 敵視大
			Regen = 7,
			Speed = 8,
			Counter = 9,
			Offense = 10,
			Poison = 12,
			Stun = 14,
			Stink = 15,
			Fog = 16,
			Berserker = 17,
			Silence = 18,
			Skin = 20, // ダメージ無効
			Revive = 21, // 復活
			Refresh = 22,
			Bind = 23,
			AntiRegene = 24,
			PhysicDrain = 25,
			Protect = 26,
			Weaken = 27,
			CriticalUp = 28,
			HpBurst = 29,
			Rebirth = 30, // 魂護
			Cover = 31, // 連弓
			Engage = 33, // 身代
			Invisible = 36, // 飛翔
			Parry = 37, // 円流
			Maximize = 38, // スペルマキシマイズ
			FastRecast = 39,
			EchoCast = 40, //　スキル連続発動
			Mine = 41,	// マイン
			HealAll = 42, // 回復技全体
			Mind = 43,
			FastSpecial = 47,
			Double = 50, // 連撃発生率化
			AttackAll = 52, // 攻撃換行
			Collapse = 53,
			SwitchAbilityMode = 2005,
			MindCrush = 2011,
			ReflectionUp = 2013,
		}

		/// <summary>
		/// Private and read only through BuffKindNameFor. Some different kinds share a label, for
		/// example Weaken and Collapse, and Revive and Rebirth.
		/// </summary>
		private static readonly Dictionary<BuffKinds, string> BuffKindNames = new Dictionary<BuffKinds, string>(){
			{BuffKinds.Resist, "耐性変化"},
			{BuffKinds.TargetRatio, "敵視変化"},
			{BuffKinds.Regen, "リジェネ"},
			{BuffKinds.Speed, "行動速度変化"},
			{BuffKinds.Counter, "反撃"},
			{BuffKinds.Offense, "攻撃力変化"},
			{BuffKinds.Poison, "毒"},
			{BuffKinds.Stun, "気絶"},
			{BuffKinds.Stink, "悪臭"},
			{BuffKinds.Fog, "幻惑"},
			{BuffKinds.Berserker, "我忘"},
			{BuffKinds.Silence, "沈黙"},
			{BuffKinds.Skin, "バリア"},
			{BuffKinds.Revive, "復活"},
			{BuffKinds.Refresh, "MPリジェネ"},
			{BuffKinds.Bind, "呪縛"},
			{BuffKinds.AntiRegene, "リジェネ無効化"},
			{BuffKinds.PhysicDrain, "吸収撃"},
			{BuffKinds.Protect, "状態異常無効"},
			{BuffKinds.Weaken, "衰弱"},
			{BuffKinds.CriticalUp, "Crit率変化"},
			{BuffKinds.HpBurst, "最大HP上昇"},
			{BuffKinds.Rebirth, "復活"},
			{BuffKinds.Cover, "連弓神輿"},
			{BuffKinds.Engage, "パーティカバー"},
			{BuffKinds.Invisible, "飛翔"},
			{BuffKinds.Parry, "パリイ"},
			{BuffKinds.Maximize, "スペルマキシマイズ"},
			{BuffKinds.FastRecast, "CT短縮"},
			{BuffKinds.EchoCast, "スキル連続発動"},
			{BuffKinds.Mine, "マイン"},
			{BuffKinds.HealAll, "回復全体化"},
			{BuffKinds.Mind, "MND変化"},
			{BuffKinds.FastSpecial, "LP増加"},
			{BuffKinds.Double, "連撃率変化"},
			{BuffKinds.AttackAll, "攻撃全体化"},
			{BuffKinds.Collapse, "衰弱"},
			{BuffKinds.SwitchAbilityMode, "スキル変化"},
			{BuffKinds.MindCrush, "MND低下"},
			{BuffKinds.ReflectionUp, "反撃率上昇"}
		};

		/// <summary>
		/// Not every BuffKinds member has an entry here: TargetRatio, Stink and Berserker are
		/// absent, so BuffKindDescriptionFor returns the fallback label for them.
		/// </summary>
		private static readonly Dictionary<BuffKinds, string> BuffKindDescriptions = new Dictionary<BuffKinds, string>(){
			{BuffKinds.Resist, "耐性が一定時間"},
			{BuffKinds.Regen, "一定時間HPが一定間隔で回復する。"},
			{BuffKinds.Speed, "一定時間AGIが"},
			{BuffKinds.Counter, "一定時間、自身単体に対する攻撃を確率で反撃する。"},
			{BuffKinds.Offense, "攻撃力が一定時間"},
			{BuffKinds.Poison, "一定時間HPが徐々に低下する。"},
			{BuffKinds.Stun, "一定時間行動が制限される。攻撃・スキルが使用できない。"},
			{BuffKinds.Fog, "一定時間物理属性を含む攻撃が確率でMISSになる"},
			{BuffKinds.Silence, "一定時間魔法攻撃を使用することができない。"},
			{BuffKinds.Skin, "一定ダメージを無効にすることができる。"},
			{BuffKinds.Revive, "戦闘不能になった際に復活することができる。"},
			{BuffKinds.Refresh, "一定時間MPが一定間隔で回復する。"},
			{BuffKinds.Bind, "呪縛の説明文。"},
			{BuffKinds.AntiRegene, "一定時間自身のリジェネ効果が無効になる。"},
			{BuffKinds.PhysicDrain, "吸収撃の説明文。"},
			{BuffKinds.Protect, "一定時間特定のデバフ状態を無効にする。"},
			{BuffKinds.Weaken, "一定時間最大HPが減少する"},
			{BuffKinds.CriticalUp, "一定時間クリティカル率が"},
			{BuffKinds.HpBurst, "一定時間最大HPが上昇する。"},
			{BuffKinds.Rebirth, "魂護の説明文。"},
			{BuffKinds.Cover, "連弓神輿の説明文。"},
			{BuffKinds.Engage, "一定時間パーティ内の単体攻撃の対象を自身にする。"},
			{BuffKinds.Invisible, "飛翔の説明文。"},
			{BuffKinds.Parry, "一定時間確率で自身に対する攻撃を無効化する。"},
			{BuffKinds.Maximize, "次に使用するスキルの威力と、消費MPを増加する。"},
			{BuffKinds.FastRecast, "一定時間全てのスキルのCTを短縮する。"},
			{BuffKinds.EchoCast, "一定時間次回使用するスキルを二回発動する。"},
			{BuffKinds.Mine, "一定時間攻撃を受けると攻撃回数分追加ダメージを負う。"},
			{BuffKinds.HealAll, "一定時間自身の回復スキルが全体回復になる。"},
			{BuffKinds.Mind, "一定時間MNDが"},
			{BuffKinds.FastSpecial, "一定時間LP上昇値が増加する。"},
			{BuffKinds.Double, "一定時間連撃発動率が"},
			{BuffKinds.AttackAll, "一定時間通常攻撃、攻撃スキルが全体攻撃になる。"},
			{BuffKinds.Collapse, "一定時間最大HPが減少する。"},
			{BuffKinds.SwitchAbilityMode, "スキル変化の説明文。"},
			{BuffKinds.MindCrush, "一定時間MNDが低下する。"},
			{BuffKinds.ReflectionUp, "一定時間反撃率が上昇する。"}
		};

		/// <summary>
		/// The int is cast to BuffKinds without a range check, so an id such as 99 becomes an
		/// undefined enum value, fails the key test and yields the fallback label instead of
		/// throwing.
		/// </summary>
		public static string BuffKindNameFor(int kind)
		{
			var buffKind = (BuffKinds)kind;
			if (!BuffKindNames.Keys.Contains(buffKind))
			{
				return "その他";
			}
			return BuffKindNames[buffKind];
		}

		/// <summary>
		/// Uses the same lookup pattern as BuffKindNameFor, but against the description table; an
		/// id that has a name but no description, such as 6 (TargetRatio), still gets the fallback.
		/// </summary>
		public static string BuffKindDescriptionFor(int kind)
		{
			var buffKind = (BuffKinds)kind;
			if (!BuffKindDescriptions.Keys.Contains(buffKind))
			{
				return "その他";
			}
			return BuffKindDescriptions[buffKind];
		}

		public List<int> main_bonus_attrs = new List<int>();
		public List<int> sub_bonus_attrs = new List<int>();

		public enum CmdType
		{
			none = 0,
			Invincible = 1, // 無敵
			UnitDeath = 2, // ユニット消滅
			Recast = 3, // 再詠唱
		}

		/// <summary>
		/// True only when the effect targets one ally (AllyOne) and its kind is Heal, Regene, Detox
		/// or Cure. For example, kind 3 with target_kind 1 gives true, while kind 3 with
		/// target_kind 2 gives false.
		/// </summary>
		public bool isHealAllBuffTarget
		{
			get
			{
				if (target_kind != (int)TargetKinds.AllyOne)
				{
					return false;
				}
				return kind == (int)Kinds.Heal || kind == (int)Kinds.Regene || kind == (int)Kinds.Detox ||
					kind == (int)Kinds.Cure;
			}
		}

		/// <summary>
		/// The attack counterpart: true only for EnemyOne targets whose kind is Attack, Drain or
		/// CriticalAttack. For example, kind 4 with target_kind 11 gives true, and with target_kind
		/// 13 gives false.
		/// </summary>
		public bool isAttackAllBuffTarget
		{
			get
			{
				if (target_kind != (int)TargetKinds.EnemyOne)
				{
					return false;
				}
				return kind == (int)Kinds.Attack || kind == (int)Kinds.Drain || kind == (int)Kinds.CriticalAttack;
			}
		}
	}
}
