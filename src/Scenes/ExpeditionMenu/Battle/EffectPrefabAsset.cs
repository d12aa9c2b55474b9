/*
 * Holds battle effect prefabs assigned in the Inspector, reached through a static Instance that
 * lazily finds the scene object named EffectPrefabAsset and caches it.
 */
using UnityEngine;
using Jalriren.Battle.Unit;
using Jalriren.VO;
using Jalriren.Battle;

namespace Scenes.ExpeditionMenu.Battle
{
	public class EffectPrefabAsset : MonoBehaviour
	{
		public static EffectPrefabAsset 	_instance;

		public static EffectPrefabAsset Instance {
			get {
				if (_instance == null) {
					_instance = GameObject.Find ("EffectPrefabAsset").GetComponent<EffectPrefabAsset> ();
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// An array of party intro prefabs; callers choose which element to use.
		/// </summary>
		public GameObject[] partyIntroPrefabs;  // パーティ導入演出
		
		public GameObject unitIntroPrefab;		// ユニット導入演出
		
		public GameObject defeatEffect;			// 通常エネミー撃破演出
		
		public GameObject bossDefeatEffect;		// ボス撃破演出

		public GameObject GetBarrierPrefab (int attribute_kind)
		{
			return  null;
		}
	}
}
