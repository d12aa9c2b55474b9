/*
 * Creates one info panel per battle unit under this transform and routes each per-unit call to
 * that panel. Players are keyed by unit id and enemies by battle index, in separate dictionaries,
 * so a player and an enemy may share a number. CreateUppderUnitInfos must run first; before that,
 * or for an unknown unit, each method returns without effect, though Show still logs. Dispose
 * tears down panel state, empties both dictionaries and destroys the child objects.
 */
using Jalriren.Util;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jalriren.Battle.UI
{
    public class UpperUnitInfoManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _upperPlayerUnitInfoPrefab;
        [SerializeField]
        private GameObject _upperEnemyUnitInfoPrefab;
        [SerializeField]
        private GameObject _upperBossUnitInfoPrefab;

        [SerializeField]
        private Camera _unitWorldCamera;
        [SerializeField]
        private MyBattleCanvasScaler _myBattleCanvasScaler;

        /// <summary>
        /// Keyed by unitVOBase.id; adding two players with the same id throws ArgumentException.
        /// </summary>
        private Dictionary<int, UpperPlayerUnitInfo> _createdPlayerUnitInfo = new Dictionary<int, UpperPlayerUnitInfo>();
        /// <summary>
        /// Keyed by battle_index, and holds both regular and boss panels.
        /// </summary>
        private Dictionary<int, UpperEnemyUnitInfo> _createdEnemyUnitInfo = new Dictionary<int, UpperEnemyUnitInfo>();

        /// <summary>
        /// BattleUnitを指定し、情報部分を取得する
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private UpperUnitInfo GetUpperUnitInfo(Unit.BattleUnitBase unit)
        {
            // Any unit that is not a PlayerBattleUnit is looked up as an enemy.
            if (unit is Unit.PlayerBattleUnit)
            {
                if (_createdPlayerUnitInfo.Keys.Contains(unit.unitVOBase.id))
                {
                    return _createdPlayerUnitInfo[unit.unitVOBase.id];
                }
            }
            else
            {
                if (_createdEnemyUnitInfo.Keys.Contains(unit.unitVOBase.battle_index))
                {
                    return _createdEnemyUnitInfo[unit.unitVOBase.battle_index];
                }
            }

            return null;
        }

        //必要なBattleUnitの数分情報部分を作る
        public void CreateUppderUnitInfos(List<Unit.PlayerBattleUnit> playerBattleUnits, List<Unit.EnemyBattleUnit> enemyBattleUnits)
        {
            foreach (Unit.PlayerBattleUnit playerUnit in playerBattleUnits)
            {
                // Each panel is a child of this transform, so positions are computed in this rect
                // and Dispose destroys it.
                UpperPlayerUnitInfo createdInfo = Instantiate(_upperPlayerUnitInfoPrefab, transform).GetComponent<UpperPlayerUnitInfo>();
                _createdPlayerUnitInfo.Add(playerUnit.unitVOBase.id, createdInfo);

                // Init subscribes the panel's buff frame to this unit's buff events.
                createdInfo.Init(playerUnit.info);
            }
            foreach (Unit.EnemyBattleUnit enemyUnit in enemyBattleUnits)
            {
                UpperEnemyUnitInfo createdInfo = null;
                // Size "l" selects the boss prefab; every other value gets the regular enemy
                // prefab.
                if (enemyUnit.enemyUnitVO.size != "l")
                {
                    createdInfo = Instantiate(_upperEnemyUnitInfoPrefab, transform).GetComponent<UpperEnemyUnitInfo>();
                }
                else
                {
                    // The boss component is assigned to an UpperEnemyUnitInfo variable, so it
                    // derives from that class and is stored and initialised like a regular enemy.
                    createdInfo = Instantiate(_upperBossUnitInfoPrefab, transform).GetComponent<UpperBossUnitInfo>();
                }
                _createdEnemyUnitInfo.Add(enemyUnit.unitVOBase.battle_index, createdInfo);

                createdInfo.Init(enemyUnit);
            }
        }

        /// <summary>
        /// 3D世界のunit座標に基づいて、表示部分の座標を合わせる
        /// </summary>
        /// <param name="unit"></param>
        public void SyncUnitInfoPosAndScale(Unit.BattleUnitBase unit)
        {
            var upperUnitInfo = GetUpperUnitInfo(unit);
            if (upperUnitInfo == null) { return; }

            Vector3 unitPos = unit.posAndScale.pos;

            RectTransform _uiRect = upperUnitInfo.transform as RectTransform;
            if (upperUnitInfo is UpperPlayerUnitInfo)
            {
                // Projects the world position into this rect, lifts player panels 80 units, adds
                // the scaler's panel offset, then multiplies by scaleRate. For example, projected
                // (100, 50) with zero offset and rate 0.5 gives (50, 65).
                _uiRect.anchoredPosition = Utils.WorldToRectanglePos(_unitWorldCamera, unitPos, _unitWorldCamera, transform as RectTransform) + Vector2.up * 80 + _myBattleCanvasScaler.panelDifPos;
                _uiRect.anchoredPosition *= _myBattleCanvasScaler.scaleRate;
            }
            else
            {
                // Enemy panels are placed 80 units below the projected point instead.
                _uiRect.anchoredPosition = Utils.WorldToRectanglePos(_unitWorldCamera, unitPos, _unitWorldCamera, transform as RectTransform) + Vector2.down * 80 + _myBattleCanvasScaler.panelDifPos;
                _uiRect.anchoredPosition *= _myBattleCanvasScaler.scaleRate;
            }
        }

        public void ShowSkillWord(string skillName, bool isStance, Unit.BattleUnitBase unit)
        {
            var upperUnitInfo = GetUpperUnitInfo(unit);
            if (upperUnitInfo == null) { return; }

            upperUnitInfo.ShowSkillWord(skillName, isStance);
        }

        public void HideSkillWord(Unit.BattleUnitBase unit)
        {
            var upperUnitInfo = GetUpperUnitInfo(unit);
            if (upperUnitInfo == null) { return; }

            upperUnitInfo.HideSkillWord();
        }

        public void ShowChargeBreakGauge(Unit.BattleUnitBase unit)
        {
            var upperUnitInfo = GetUpperUnitInfo(unit);
            if (upperUnitInfo == null) { return; }

            upperUnitInfo.ShowChargeBreakGauge();
        }

        public void HideChargeBreakGauge(Unit.BattleUnitBase unit, bool isBreak)
        {
            var upperUnitInfo = GetUpperUnitInfo(unit);
            if (upperUnitInfo == null) { return; }

            upperUnitInfo.HideChargeBreakGauge(isBreak);
        }

        public void Show(Unit.BattleUnitBase unit)
        {
            var upperUnitInfo = GetUpperUnitInfo(unit);
            // Logged before the null check, so units without a panel are logged too.
            Debug.Log(unit.unitName + " Showed");
            if (upperUnitInfo == null) { return; }

            upperUnitInfo.gameObject.SetActive(true);
        }

        public void Hide(Unit.BattleUnitBase unit)
        {
            var upperUnitInfo = GetUpperUnitInfo(unit);
            if (upperUnitInfo == null) { return; }

            upperUnitInfo.gameObject.SetActive(false);
        }

        public void StopUpdate(Unit.BattleUnitBase unit, bool flag)
        {
            var upperUnitInfo = GetUpperUnitInfo(unit);
            if (upperUnitInfo == null) { return; }

            // Passing true freezes the panel's gauges and buff icons until called again with
            // false.
            upperUnitInfo.SetIgnoreFlag(flag);
        }

        public void Dispose()
        {
            foreach (KeyValuePair<int, UpperPlayerUnitInfo> e in _createdPlayerUnitInfo)
            {
                e.Value.Dispose();
            }
            _createdPlayerUnitInfo.Clear();

            foreach (KeyValuePair<int, UpperEnemyUnitInfo> e in _createdEnemyUnitInfo)
            {
                e.Value.Dispose();
            }
            _createdEnemyUnitInfo.Clear();

            // Runs after each panel's Dispose. Because the dictionaries are already empty, later
            // lookups return null.
            transform.DestroyAllChild(string.Empty);
        }
    }
}
