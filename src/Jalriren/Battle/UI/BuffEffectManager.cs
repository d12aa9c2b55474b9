/*
 * Shows one battle unit's buffs in a pop-up window, opened by tapping a per-unit cursor that sits
 * over the unit on screen. CreateCursor makes the cursors, keyed by id for players and by
 * battle_index for enemies; SetCursorActive and SetCursorPos later look them up by the same keys.
 * Tapping a cursor calls OpenBuffWindow, which stores the unit in _unit and fills a pool of
 * BuffEffectItem rows through UpdateBuffInfo. UpdateBuffInfo only redraws while its argument
 * matches _unit, so HideBuffWindow clearing _unit stops later refreshes. Dispose destroys every
 * cursor and row and empties the lookups.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Battle.BattleInfo;
using Jalriren.Battle.Unit;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
    /// <summary>
    /// バフ画像表示
    /// </summary>
    public class BuffEffectManager : MonoBehaviour
    {
        /// <summary>
        /// カーソルの作成
        /// </summary>
        /// <param name="playerBattleUnits"></param>
        /// <param name="enemyBattleUnits"></param>
        public void CreateCursor(List<PlayerBattleUnit> playerBattleUnits, List<EnemyBattleUnit> enemyBattleUnits)
        {
            // Players are done first, then enemies; each list gets one cursor per unit.
            foreach (var playerBattleUnit in playerBattleUnits)
                CreateCursor(playerBattleUnit, true);

            foreach (var enemyBattleUnit in enemyBattleUnits)
                CreateCursor(enemyBattleUnit, false);
        }

        /// <summary>
        /// playerCursor picks the lookup: players are keyed by unitVOBase.id and enemies by
        /// battle_index, and Dictionary.Add throws if a key is already there.
        /// </summary>
        private void CreateCursor(BattleUnitBase unit, bool playerCursor)
        {
            var cursor = Instantiate(_unitCursorPrefab, _cursorParent).GetComponent<UnitChipCursor>();

            // A unit with no posAndScale gets its cursor placed from the world origin.
            var ws = unit.posAndScale == null ? Vector3.zero : unit.posAndScale.pos;
            var rect = Utils.WorldToRectanglePos(_camera, ws, _camera, _cursorParent);
            (cursor.transform as RectTransform).anchoredPosition = rect;
            // OpenBuffWindow is handed to the cursor as its callback.
            cursor.Initialize(unit, OpenBuffWindow);

            if (playerCursor)
                this._createdPlayerCursor.Add(unit.unitVOBase.id, cursor);
            else
                this._createdEnemyCursor.Add(unit.unitVOBase.battle_index, cursor);
        }

        /// <summary>
        /// カーソルの有効無効
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="active"></param>
        public void SetCursorActive(BattleUnitBase unit, bool active = false)
        {
            // Units without a cursor, or of neither subclass, are ignored; calling with no active
            // argument hides the cursor.
            if (unit is PlayerBattleUnit &&
                this._createdPlayerCursor.Keys.Contains(unit.unitVOBase.id))
            {
                var cursor = this._createdPlayerCursor[unit.unitVOBase.id];
                cursor.SetObjectActive(active);
            }
            else if (unit is EnemyBattleUnit &&
                    this._createdEnemyCursor.Keys.Contains(unit.unitVOBase.battle_index))
            {
                var cursor = this._createdEnemyCursor[unit.unitVOBase.battle_index];
                cursor.SetObjectActive(active);
            }
        }

        /// <summary>
        /// カーソルの座標設定
        /// </summary>
        /// <param name="unit"></param>
        public void SetCursorPos(BattleUnitBase unit)
        {
            // Any unit that is not a PlayerBattleUnit is looked up in the enemy lookup by
            // battle_index. A missing cursor leaves nothing to move.
            if (unit is PlayerBattleUnit)
            {
                UnitChipCursor cursor = null;
                this._createdPlayerCursor.TryGetValue(unit.unitVOBase.id, out cursor);

                if (cursor != null)
                {
                    Vector2 rectPos = Utils.WorldToRectanglePos(_camera, unit.posAndScale.pos, _camera,
                        _cursorParent);
                    (cursor.transform as RectTransform).anchoredPosition = rectPos;
                }
            }
            else
            {
                UnitChipCursor cursor = null;
                this._createdEnemyCursor.TryGetValue(unit.unitVOBase.battle_index, out cursor);

                if (cursor != null)
                {
                    Vector2 rectPos = Utils.WorldToRectanglePos(_camera, unit.posAndScale.pos, _camera,
                        _cursorParent);
                    (cursor.transform as RectTransform).anchoredPosition = rectPos;
                }
            }
        }

        /// <summary>
        /// バフエフェクトウィンドウを開く
        /// </summary>
        /// <param name="unit"></param>
        public void OpenBuffWindow(BattleUnitBase unit)
        {
            // Opening the unit that is already shown closes the window instead, so a second tap on
            // the same cursor toggles it.
            if(IsSameUnit(unit))
            {
                HideBuffWindow();
                return;
            }

            // _unit must be set before UpdateBuffInfo, which returns at once unless its argument
            // matches _unit.
            this._unit = unit;
            this._nameText.text = unit.unitName;
            UpdateBuffInfo(unit);
            StartCoroutine(StartAnimation("buffEffect_in", true));
        }

        /// <summary>
        /// A player and an enemy never match. Players compare by unitVOBase.id and enemies by
        /// battle_index, the same keys the cursor lookups use.
        /// </summary>
        private bool IsSameUnit(BattleUnitBase unit)
        {
            if (this._unit == null)
                return false;

            if (this._unit is PlayerBattleUnit && unit is PlayerBattleUnit)
            {
                var oldUnit = this._unit as PlayerBattleUnit;
                var currentUnit = unit as PlayerBattleUnit;

                return oldUnit.unitVOBase.id == currentUnit.unitVOBase.id;
            }
            else if (this._unit is EnemyBattleUnit && unit is EnemyBattleUnit)
            {
                var oldUnit = (EnemyBattleUnit)this._unit;
                var currentUnit = (EnemyBattleUnit)unit;

                return oldUnit.unitVOBase.battle_index == currentUnit.unitVOBase.battle_index;
            }

            return false;
        }

        /// <summary>
        /// Finds an existing row that this buff should be merged into. For Resist and Offense
        /// buffs, one row is shared by a group of attrs: a STRIKE, CUT or SPEAR buff matches a row
        /// of the same kind whose attr is 1, 2 or 3, and the five listed elements match attr 10,
        /// 11, 12, 20 or 21. Every other buff needs the same kind and the same attr.
        /// </summary>
        private BuffEffectItem FindSameBuff(Buff buff)
        {
            var buffKind = (ActiveAbilityEffectMasterVO.BuffKinds) buff.kind;

            if (buffKind == ActiveAbilityEffectMasterVO.BuffKinds.Resist ||
                buffKind == ActiveAbilityEffectMasterVO.BuffKinds.Offense)
            {
                switch ((GameInfoVO.ATTR) buff.attr)
                {
                    case GameInfoVO.ATTR.STRIKE:
                    case GameInfoVO.ATTR.CUT:
                    case GameInfoVO.ATTR.SPEAR:
                        return _buffItems.FirstOrDefault(a => a.buff.kind == buff.kind &&
                            (a.buff.attr == 1 ||
                             a.buff.attr == 2 ||
                             a.buff.attr == 3));
                    case GameInfoVO.ATTR.FIRE:
                    case GameInfoVO.ATTR.WATER:
                    case GameInfoVO.ATTR.WIND:
                    case GameInfoVO.ATTR.HOLY:
                    case GameInfoVO.ATTR.CURSE:
                        return _buffItems.FirstOrDefault(a =>
                            a.buff.kind == buff.kind &&
                            (a.buff.attr == 10 ||
                             a.buff.attr == 11 ||
                             a.buff.attr == 12 ||
                             a.buff.attr == 20 ||
                             a.buff.attr == 21));
                }
            }

            return _buffItems.FirstOrDefault(a => a.buff.kind == buff.kind && a.buff.attr == buff.attr);
        }

        /// <summary>
        /// バフエフェクト情報を更新
        /// </summary>
        public void UpdateBuffInfo(BattleUnitBase unit)
        {
            // 表示しているユニットと一致しているか確認
            if (!IsSameUnit(unit))
                return;

            // エフェクト情報を設定
            var newBuffCount = this._unit.buffList.Count;
            // createdBuffCount is read once, before the loop adds rows. The slot index i -
            // sameBuffCount therefore equals _buffItems.Count whenever a new row is needed.
            var createdBuffCount = this._buffItems.Count;
            var sameBuffCount = 0;

            for (var i = 0; i < newBuffCount; i++)
            {
                var buff = this._unit.buffList[i];
                var sameBuff = FindSameBuff(buff);
                var foundIndex = _buffItems.IndexOf(sameBuff);

                // A buff is merged only into a row already written earlier in this pass (index
                // below the current slot). Older rows from the last pass may still hold a matching
                // buff; the index check keeps them from being merged into. Example: [fire resist,
                // water resist, X] on an empty pool: row 0 takes fire, water merges into row 0
                // (index 0 < 1), and X takes slot 2-1 = 1 as a new row.
                if (sameBuff != null && foundIndex > -1 && foundIndex < (i - sameBuffCount))
                {
                    sameBuff.AddDescription(buff);
                    sameBuffCount++;
                    continue;
                }

                // A merged buff uses no slot, so the slot index lags i by sameBuffCount. Slots
                // past the old pool size create rows; earlier slots reuse a row.
                if (createdBuffCount <= i - sameBuffCount)
                {
                    var buffItem = Instantiate(_buffItemPrefab, _buffItemParent).GetComponent<BuffEffectItem>();
                    buffItem.Initialize(buff);
                    this._buffItems.Add(buffItem);
                }
                else
                {
                    this._buffItems[i-sameBuffCount].Initialize(buff);
                }
            }

            // Rows left over from a longer earlier list are hidden but kept in the pool for reuse.
            for (var i = newBuffCount - sameBuffCount; i < createdBuffCount; i++)
            {
                this._buffItems[i].Hide();
            }

            // The "no buff" text depends on the raw buff count, not on the number of rows after
            // merging.
            this._noBuffText.SetActive(this._unit.buffList.Count == 0);
        }

        /// <summary>
        /// バフエフェクトウィンドウを閉じる
        /// </summary>
        public void HideBuffWindow()
        {
            // _unit is cleared before the close animation, so UpdateBuffInfo calls made during it
            // do nothing.
            this._unit = null;
            StartCoroutine(StartAnimation("buffEffect_out", false));
        }

        public void DiedSelectUnit(BattleUnitBase unit)
        {
            // The match is by unitVOBase.id alone, whatever the unit's type.
            if (this._unit != null && this._unit.unitVOBase.id == unit.unitVOBase.id)
            {
                HideBuffWindow();
            }
        }

        /// <summary>
        /// Opening shows _hidePanelGO and the window at once, with a zero wait. Closing hides
        /// _hidePanelGO at once, waits for the length of the animator's current state on layer 0,
        /// and only then deactivates the window.
        /// </summary>
        private System.Collections.IEnumerator StartAnimation(string name, bool isOpen)
        {
            _animator.Play(name);

            _hidePanelGO.SetActive(isOpen);

            var waitTime = isOpen ? 0f: _animator.GetCurrentAnimatorStateInfo(0).length;
            yield return new UnityEngine.WaitForSeconds(waitTime);

            _buffWindow.SetActive(isOpen);
        }

        /// <summary>
        /// Clears _unit and empties both cursor lookups and the row pool after disposing each
        /// entry, so CreateCursor can be run again with no duplicate keys.
        /// </summary>
        public void Dispose()
        {
            this._unit = null;

            foreach (var cursor in this._createdEnemyCursor)
                cursor.Value.Dispose();
            this._createdEnemyCursor.Clear();

            foreach (var cursor in this._createdPlayerCursor)
                cursor.Value.Dispose();
            this._createdPlayerCursor.Clear();

            foreach (var item in this._buffItems)
                item.Dispose();

            this._buffItems.Clear();
        }

        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private RectTransform _cursorParent;
        [SerializeField]
        private GameObject _unitCursorPrefab;
        [SerializeField]
        private GameObject _enemyCursorPrefab;
        [SerializeField]
        private GameObject _largeEnemyCursorPrefab;

        [SerializeField] private GameObject _buffWindow;
        [SerializeField] private GameObject _hidePanelGO;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _noBuffText;
        [SerializeField] private Text _nameText;
        [SerializeField] private RectTransform _buffItemParent;
        [SerializeField] private GameObject _buffItemPrefab;

        /// <summary>
        /// The unit shown in the window; null while it is closed.
        /// </summary>
        private BattleUnitBase _unit;
        /// <summary>
        /// Player cursors keyed by unitVOBase.id.
        /// </summary>
        private Dictionary<int, UnitChipCursor> _createdPlayerCursor = new Dictionary<int, UnitChipCursor>();
        /// <summary>
        /// Enemy cursors keyed by battle_index.
        /// </summary>
        private Dictionary<int, UnitChipCursor> _createdEnemyCursor = new Dictionary<int, UnitChipCursor>();
        /// <summary>
        /// Reusable buff rows in display order; rows past the current buff count are hidden, not
        /// removed.
        /// </summary>
        private List<BuffEffectItem> _buffItems = new List<BuffEffectItem>();
    }
}
