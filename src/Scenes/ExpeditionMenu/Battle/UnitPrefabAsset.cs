/*
 * Clones battle unit prefabs and returns the initialized unit component. Player and own units
 * share prefabBattleUnit: the clone is activated, a PlayerBattleUnit or OwnBattleUnit is added to
 * its child named Unit, and Initialize receives the clone's root. Enemy units use a component
 * already on the prefab root.
 */
using UnityEngine;
using Jalriren.Battle.Unit;
using Jalriren.VO;
using Jalriren.Battle;

namespace Scenes.ExpeditionMenu.Battle
{
	public class UnitPrefabAsset : MonoBehaviour
	{		
		public GameObject prefabBattleUnit;
		public GameObject prefabEnemyBattleUnit;
		public GameObject prefabLargeEnemyBattleUnit;
	
		public PlayerBattleUnit BuildPlayerBattleUnit (UnitVO a_unitVO, BattlePartyVO battlePartyVO)
		{								
			GameObject			battleUnit				= Object.Instantiate (prefabBattleUnit);
			// Because the clone is active here, Unity runs the added component's Awake during
			// AddComponent, before Initialize.
			battleUnit.SetActive (true);
			
			GameObject			unit					= battleUnit.FindDeep ("Unit", true);
			PlayerBattleUnit	playerBattleUnitComponent		= unit.AddComponent <PlayerBattleUnit>();
			
			playerBattleUnitComponent.Initialize (battleUnit, a_unitVO, battlePartyVO);
			
			return playerBattleUnitComponent;
		}
	
		public OwnBattleUnit BuildOwnBattleUnit (UnitVO a_unitVO, BattlePartyVO battlePartyVO)
		{								
			GameObject			battleUnit				= Object.Instantiate (prefabBattleUnit);
			battleUnit.SetActive (true);
			
			GameObject			unit					= battleUnit.FindDeep ("Unit", true);
			OwnBattleUnit		ownBattleUnitComponent	= unit.AddComponent <OwnBattleUnit>();
			
			ownBattleUnitComponent.Initialize (battleUnit, a_unitVO, battlePartyVO);
			
			return ownBattleUnitComponent;
		}
		
		public EnemyBattleUnit BuildEnemyBattleUnit (EnemyUnitVO a_enemyUnitVO)
		{			
			// Size "l" selects the large enemy prefab; any other value, including null, selects
			// the normal one.
			var prefab = a_enemyUnitVO.size == "l" ? prefabLargeEnemyBattleUnit : prefabEnemyBattleUnit;
			GameObject			battleUnit				= Object.Instantiate (prefab);
			EnemyBattleUnit		enemyBattleUnitComponent= battleUnit.GetComponent <EnemyBattleUnit>();
						
			enemyBattleUnitComponent.Initialize (a_enemyUnitVO);
			
			return enemyBattleUnitComponent;
		}
	}
}
