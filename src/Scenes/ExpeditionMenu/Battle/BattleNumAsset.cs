/*
 * Holds the sprites for battle number pop-ups and attack labels. A static property finds the scene
 * object named BattleNumAsset on first use and caches it.
 */
using Jalriren;
using Jalriren.Core;
using Jalriren.Util;
using UnityEngine;

namespace Scenes.ExpeditionMenu.Battle
{
	public class BattleNumAsset : MonoBehaviour
	{
        public static BattleNumAsset _instance;

        public static BattleNumAsset Instance
        {
            get
            {
                // Unity reports a destroyed object as null, so the lookup runs again after the
                // cached instance is destroyed.
                if (_instance == null)
                {
                    _instance = GameObject.Find("BattleNumAsset").GetComponent<BattleNumAsset>();
                }
                return _instance;
            }
        }

        public Sprite[] popNum;

        public Sprite criticalBg;

        public Sprite doubleAttack;

        public Sprite counterAttack;

        public Sprite chaseAttack;

        public Sprite missAttack;
	}
}
