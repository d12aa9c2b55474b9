/*
 * Maps a battle buff or debuff from a BattleInfo.Buff to one of the textures assigned in the
 * Inspector, and builds the icon object that shows it. A single scene object named BuffIconAsset
 * is found lazily through the static instance property and then cached. BuildBattleBuffIcon clones
 * the icon prefab, asks GetIcon for the texture and hands both the texture and the buff to the new
 * BattleBuffIcon. GetIcon picks the texture from the buff's kind and, for some kinds, from its
 * attr, up flag or level. It returns null when nothing matches.
 */
using UnityEngine;
using Jalriren.Battle;
using Jalriren.VO;
using BattleInfo = Jalriren.Battle.BattleInfo;

namespace Scenes.ExpeditionMenu.Battle
{
	public class BuffIconAsset : MonoBehaviour
	{
		/// <summary>
		/// Backing cache for instance; it is public, so other code can also assign or clear it.
		/// </summary>
		public static BuffIconAsset _instance;
		public static BuffIconAsset instance {
			// Unity's overloaded == makes a destroyed component compare equal to null, so once the
			// cached object is destroyed the next read searches the scene again. If no active
			// object with exactly that name exists, GameObject.Find returns null and the
			// GetComponent call throws.
			get {
				if (_instance == null) {
					_instance = GameObject.Find ("BuffIconAsset").GetComponent<BuffIconAsset> ();
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// Cloned for every icon; its root must carry a BattleBuffIcon, or GetComponent returns
		/// null and the Initialize call throws.
		/// </summary>
		public GameObject prefabBuffIcon;
		
		// バフ、デバフアイコン
		[SerializeField] Texture2D icon_offense_down;
		[SerializeField] Texture2D icon_offense_up;
		[SerializeField] Texture2D icon_defense_down;
		[SerializeField] Texture2D icon_defense_up;
		[SerializeField] Texture2D icon_magic_offense_down;
		[SerializeField] Texture2D icon_magic_offense_up;
		[SerializeField] Texture2D icon_magic_defense_down;
		[SerializeField] Texture2D icon_magic_defense_up;
		[SerializeField] Texture2D icon_speed_down;
		[SerializeField] Texture2D icon_speed_up;
		[SerializeField] Texture2D icon_mind_up;
		[SerializeField] Texture2D icon_mind_down;
		[SerializeField] Texture2D icon_critical_up;
		[SerializeField] Texture2D icon_critical_down;
		[SerializeField] Texture2D icon_double_up;
		[SerializeField] Texture2D icon_double_down;
		[SerializeField] Texture2D icon_regene;
		[SerializeField] Texture2D icon_counter;
		[SerializeField] Texture2D icon_poison;
		[SerializeField] Texture2D icon_stun;
		[SerializeField] Texture2D icon_fog;
		[SerializeField] Texture2D icon_silence;
		[SerializeField] Texture2D icon_barrier;
		[SerializeField] Texture2D icon_revive;
		[SerializeField] Texture2D icon_regene_mp;
		[SerializeField] Texture2D icon_bind;
		[SerializeField] Texture2D icon_regene_stop;
		[SerializeField] Texture2D icon_physic_drain;
		[SerializeField] Texture2D icon_protect;
		/// <summary>
		/// Indexed by buff level minus one, so element 0 is the level 1 texture.
		/// </summary>
		[SerializeField] Texture2D [] icons_weaken;
		[SerializeField] Texture2D icon_hp_burst;
		[SerializeField] Texture2D icon_rebirth;
		[SerializeField] Texture2D icon_cover;
		[SerializeField] Texture2D icon_engage;
		[SerializeField] Texture2D icon_invisible;
		[SerializeField] Texture2D icon_parry;
        [SerializeField] Texture2D icon_fast_recast;
        [SerializeField] Texture2D icon_echo_cast;
        [SerializeField] Texture2D icon_mine_fire;
        [SerializeField] Texture2D icon_mine_water;
        [SerializeField] Texture2D icon_mine_wind;
        [SerializeField] Texture2D icon_all;
		[SerializeField] Texture2D icon_attack_all;
		[SerializeField] Texture2D icon_fast_special;
		[SerializeField] Texture2D icon_reflection_up;
		[SerializeField] Texture2D icon_collapse;
		[SerializeField] Texture2D icon_switch_ability_mode;
		
		/// <summary>
		/// Each call creates a new instance at the scene root; placing and destroying it is left to
		/// the caller. The texture passed to Initialize can be null when GetIcon finds no match.
		/// </summary>
		public BattleBuffIcon BuildBattleBuffIcon (BattleInfo.Buff buff)
		{
			BattleBuffIcon battleBuffIconComponent		= Object.Instantiate (prefabBuffIcon).GetComponent<BattleBuffIcon> ();
			
			Texture2D		icon	= GetIcon (buff);
			
			battleBuffIconComponent.Initialize (icon, buff);
			
			return battleBuffIconComponent;
		}
		
		/// <summary>
		/// Only attr, the up flag and level refine the choice; kinds that read none of them return
		/// the same texture whether the buff is a gain or a loss.
		/// </summary>
		public Texture2D GetIcon (BattleInfo.Buff buff) 
		{
			int attr 				 = buff.attr;
			bool up					 = buff.buff; // なぜかサーバー側がbuffとして送っている
			int level 				 = buff.level;

			Texture2D icon = null;
			// Any int converts to the enum without error, so values with no case reach default and
			// are logged rather than throwing.
			var kind = (ActiveAbilityEffectMasterVO.BuffKinds)buff.kind;
			switch(kind) 
			{
			// Attr 1, 2 and 3 select the physical defense pair, and 10, 11, 12, 20 and 21 select
			// the magic defense pair. Any other attr leaves icon null and logs nothing. The ifs
			// are separate, but attr holds one value, so at most one of them matches.
			case ActiveAbilityEffectMasterVO.BuffKinds.Resist:
				if(attr == 1) // 物理攻撃
				{
					if(up)
					{
						icon = icon_defense_up;
					}
					else
					{
						icon = icon_defense_down;
					}
				}

				if(attr == 2) // 物理攻撃（魔法）
				{
					if(up)
					{
						icon = icon_defense_up;
					}
					else
					{
						icon = icon_defense_down;
					}
				}

				if(attr == 3)
				{
					if(up)
					{
						icon = icon_defense_up;
					}
					else
					{
						icon = icon_defense_down;
					}
				}
				
				if(attr == 10) // 火魔法
				{
					if(up)
					{
						icon = icon_magic_defense_up;
					}
					else
					{
						icon = icon_magic_defense_down;
					}
				}
				
				if(attr == 11) // 水魔法
				{
					if(up)
					{
						icon = icon_magic_defense_up;
					}
					else
					{
						icon = icon_magic_defense_down;
					}
				}
				
				if(attr == 12) // 風魔法
				{
					if(up)
					{
						icon = icon_magic_defense_up;
					}
					else
					{
						icon = icon_magic_defense_down;
					}
				}

				if(attr == 20) // 光
				{
					if(up)
					{
						icon = icon_magic_defense_up;
					}
					else
					{
						icon = icon_magic_defense_down;
					}
				}

				if(attr == 21) // 闇
				{
					if(up)
					{
						icon = icon_magic_defense_up;
					}
					else
					{
						icon = icon_magic_defense_down;
					}
				}

				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Regen:
				icon = icon_regene;
				break;
			// Speed, CriticalUp, Mind and Double choose only by the up flag; attr is not read for
			// them.
			case ActiveAbilityEffectMasterVO.BuffKinds.Speed:
				if(up)
				{
					icon = icon_speed_up;
				}
				else
				{
					icon = icon_speed_down;
				}
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Counter:
				icon = icon_counter;
				break;
			// Uses the same attr split as Resist but with the offense textures; for example, attr
			// 11 with up false yields icon_magic_offense_down.
			case ActiveAbilityEffectMasterVO.BuffKinds.Offense:
				if(attr == 1) // 物理攻撃
				{
					if(up)
					{
						icon = icon_offense_up;
					}
					else
					{
						icon = icon_offense_down;
					}
				}

				if(attr == 2) // 物理攻撃（魔法）
				{
					if(up)
					{
						icon = icon_offense_up;
					}
					else
					{
						icon = icon_offense_down;
					}
				}

				if(attr == 3)
				{
					if(up)
					{
						icon = icon_offense_up;
					}
					else
					{
						icon = icon_offense_down;
					}
				}
				
				if(attr == 10) // 火魔法
				{
					if(up)
					{
						icon = icon_magic_offense_up;
					}
					else
					{
						icon = icon_magic_offense_down;
					}
				}
				
				if(attr == 11) // 水魔法
				{
					if(up)
					{
						icon = icon_magic_offense_up;
					}
					else
					{
						icon = icon_magic_offense_down;
					}
				}
				
				if(attr == 12) // 風魔法
				{
					if(up)
					{
						icon = icon_magic_offense_up;
					}
					else
					{
						icon = icon_magic_offense_down;
					}
				}

				if(attr == 20) // 光
				{
					if(up)
					{
						icon = icon_magic_offense_up;
					}
					else
					{
						icon = icon_magic_offense_down;
					}
				}

				if(attr == 21) // 闇
				{
					if(up)
					{
						icon = icon_magic_offense_up;
					}
					else
					{
						icon = icon_magic_offense_down;
					}
				}

				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Poison:
				icon = icon_poison;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Stun:
				icon = icon_stun;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Silence:
				icon = icon_silence;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Skin: // バリア
				icon = icon_barrier;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Revive:
				icon = icon_revive;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Fog: // 暗闇
				icon = icon_fog;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Refresh:
				icon = icon_regene_mp;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Bind:
				icon = icon_bind;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.AntiRegene: // リジェネ不可　暗闇の赤いやつ
				icon = icon_regene_stop;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.PhysicDrain:
				icon = icon_physic_drain;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Protect:
				icon = icon_protect;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Weaken:
				// Out-of-range levels fall back to level 1. With three textures, level 0 or 4
				// becomes 1 and shows element 0, while level 3 shows element 2. An empty array
				// still reaches index 0 and throws.
				if(level <= 0 || level > icons_weaken.Length) // レベルが変なのはLv1のモノを表示
				{
					level = 1;
				}
				
				icon = icons_weaken[level - 1];
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.CriticalUp:
				if(up)
				{
					icon = icon_critical_up;
				}
				else
				{
					icon = icon_critical_down;
				}
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.HpBurst:
				icon = icon_hp_burst;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Cover:
				icon = icon_cover;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Engage:
				icon = icon_engage;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Rebirth:
				icon = icon_rebirth;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Invisible:
				icon = icon_invisible;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Parry:
				icon = icon_parry;
				break;
			// Maximize is shown with the Parry texture.
			case ActiveAbilityEffectMasterVO.BuffKinds.Maximize:
				icon = icon_parry;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.FastRecast:
				icon = icon_fast_recast;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.EchoCast:
				icon = icon_echo_cast;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Mine:
				// Only attrs 10, 11 and 12 have mine textures; any other attr leaves icon null.
				switch(attr)
				{
				case 10:
					icon = icon_mine_fire;
					break;
				case 11:
					icon = icon_mine_water;
					break;
				case 12:
					icon = icon_mine_wind;
					break;
				}
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.HealAll:
				icon = icon_all;
				break;
		    case ActiveAbilityEffectMasterVO.BuffKinds.AttackAll:
				icon = icon_attack_all;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Mind:
				if(up)
				{
					icon = icon_mind_up;
				}
				else
				{
					icon = icon_mind_down;
				}
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.FastSpecial:
				icon = icon_fast_special;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Double:
				if(up)
				{
					icon = icon_double_up;
				}
				else
				{
					icon = icon_double_down;
				}
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.Collapse:
				icon = icon_collapse;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.SwitchAbilityMode:
				icon = icon_switch_ability_mode;
				break;
			case ActiveAbilityEffectMasterVO.BuffKinds.ReflectionUp:
				icon = icon_reflection_up;
				break;
			// Unknown kinds log an error under the tag Error, and null is returned.
			default:
				Debug.unityLogger.LogError ("Error", "Unknown buff kind:" + buff.kind);
				break;
			}

			return icon;
		}
	}
}
