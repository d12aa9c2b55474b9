/*
 * Holds sound effect references for battle events. A static property finds the scene object named
 * BattleSEAsset on first use and caches it, looking it up again if that object is destroyed. Most
 * effects are public fields. Normal-attack effects are private and chosen by GetNormalAttackSE
 * from a two-character kind string.
 */
using Jalriren;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using UnityEngine;

namespace Scenes.ExpeditionMenu.Battle
{
	public class BattleSEAsset : MonoBehaviour
	{
		public static BattleSEAsset _instance;

        public static BattleSEAsset Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GameObject.Find("BattleSEAsset").GetComponent<BattleSEAsset>();
                }
                return _instance;
            }
        }

		public SEData unitAppear;

		public SEData unitDeath;

		public SEData skillCharge;

		public SEData skillSelect;

		public SEData enemyPop;

		public SEData critical;

		public SEData enemyDead;

		public SEData bossDead;

		public SEData limitBreakMax;

		public SEData limitBreakCutin;

		public SEData battleFinish;

		/// <summary>
		/// Per-weapon sounds are serialized for the inspector but reachable only through
		/// GetNormalAttackSE.
		/// </summary>
		[SerializeField]
		SEData arrow;
		[SerializeField]
		SEData book;
		[SerializeField]
		SEData cane;
		[SerializeField]
		SEData doubleSword;
		[SerializeField]
		SEData fist;
		[SerializeField]
		SEData gem;
		[SerializeField]
		SEData largeSword;
		[SerializeField]
		SEData maul;
		[SerializeField]
		SEData scythe;
		[SerializeField]
		SEData shield;
		[SerializeField]
		SEData spear;
		[SerializeField]
		SEData spirit;
		[SerializeField]
		SEData sword;

		public SEData unitMagic;

		public SEData enemyMagic;

		/// <summary>
		/// Maps a kind code to a weapon sound, so "13" returns arrow and "02" returns sword.
		/// Matching is exact, so "2" or a null kind falls to default and yields null, which callers
		/// must handle.
		/// </summary>
		public SEData GetNormalAttackSE(string kind)
		{
			switch (kind) {
				case "13":
					return arrow;
				case "31":
					return book;
				case "41":
					return cane;
				case "11":
					return doubleSword;
				case "12":
					return fist;
				case "32":
					return gem;
				case "22":
					return largeSword;
				case "21":
					return maul;
				case "23":
					return scythe;
				case "01":
					return shield;
				case "03":
					return spear;
				case "42":
					return spirit;
				case "02":
					return sword;
				default:
					return null;
			}
		}
	}
}
