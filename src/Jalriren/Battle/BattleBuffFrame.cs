/*
 * Shows a set of buff icons in pages under one parent object and turns to the next page each time
 * CHANGE_BUFF_INTERVAL passes on Utils.GetTimer. Buff notices come in through BuffNotify: a start
 * adds an icon or updates a matching one, an end removes the match, and both restart paging from
 * page 0. Update must be called every frame for the pages to turn. Because icons are matched by
 * kind, buff flag and attribute group, several buffs can share one icon.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Battle.BattleInfo;
using Jalriren.Util;
using Scenes.ExpeditionMenu.Battle;
using Jalriren.VO;

namespace Jalriren.Battle
{
    public class BattleBuffFrame
    {
        /// <summary>
        /// Measured in whatever units Utils.GetTimer returns.
        /// </summary>
        private const int CHANGE_BUFF_INTERVAL = 1000;

        GameObject _buffIconParent;
        List<BattleBuffIcon> _buffIconList;

        int _buffNumPerPage;
        /// <summary>
        /// When set, the first three icons of a page are placed in a fixed triangle.
        /// </summary>
        bool _triangleLayout;

        int _currentShowPage;
        /// <summary>
        /// Zero means paging has not started, so the next UpdateBuffIcon call records the time
        /// instead of measuring from it.
        /// </summary>
        int _buffStartTimer;
        int _buffChangeTimer;

        public BattleBuffFrame(GameObject iconParentGO, int buffNumPerPage, bool triangleLayout)
        {
            _buffIconParent = iconParentGO;
            _buffNumPerPage = buffNumPerPage;
            _triangleLayout = triangleLayout;

            _buffIconList = new List<BattleBuffIcon>();
        }

        public void Dispose()
        {
            Clear();

            _buffIconList = null;
            _buffIconParent = null;
        }

        public void Clear()
        {
            foreach (var icon in _buffIconList)
            {
                GameObject.Destroy(icon.gameObject);
            }

            if (_buffIconList != null && _buffIconList.Count > 0)
            {
                _buffIconList.Clear();
            }
        }

        public void BuffNotify(Buff buff)
        {
            if (buff.start)
            {
                BuffStart(buff);
            }
            else
            {
                BuffEnd(buff);
            }
        }

        public void Restart()
        {
            // Zeroing the start time makes the next Update take a fresh timestamp, so a full
            // interval passes before the page turns.
            _buffStartTimer = _buffChangeTimer = 0;
            ShowPageBuff(0);
        }

        public void Update()
        {
            UpdateBuffIcon();
        }

        void UpdateBuffIcon()
        {
            if (_buffStartTimer == 0)
            {
                _buffStartTimer = Utils.GetTimer();
                return;
            }

            // Time elapsed since the current page was shown.
            _buffChangeTimer = Utils.GetTimer() - _buffStartTimer;

            if (_buffChangeTimer >= CHANGE_BUFF_INTERVAL)
            {
                _buffStartTimer = Utils.GetTimer();
                _buffChangeTimer = 0;
                // Pages are counted in blocks of _buffNumPerPage. Example: 7 icons with 3 per page
                // give 1 + 6/3 = 3 pages, cycling 0,1,2. With no icons this gives 1 page.
                int page = (1 + (_buffIconList.Count - 1) / _buffNumPerPage);
                ShowPageBuff((_currentShowPage + 1) % page);
            }
        }

        void ShowPageBuff(int page)
        {
            _currentShowPage = page;

            for (int i = 0; i < _buffIconList.Count; i++)
            {
                // Every icon is hidden first, so icons outside the chosen page stay hidden.
                _buffIconList[i].gameObject.SetActive(false);
            }

            // Page p shows indices p*n through p*n+n-1; with 3 per page, page 1 shows indices 3, 4
            // and 5, stopping early at the end of the list.
            int index = page * _buffNumPerPage;
            int count = 0;
            while (index < page * _buffNumPerPage + _buffNumPerPage)
            {
                if (index >= _buffIconList.Count)
                {
                    break;
                }

                _buffIconList[index].gameObject.SetActive(true);
                if (_triangleLayout)
                {
                    if (count == 0)
                    {
                        // Slots 0 and 1 sit side by side 46 units apart, and slot 2 is centered
                        // above them at (23, 23); any later slot keeps the position it already
                        // had.
                        _buffIconList[index].GetRectTransform().anchoredPosition = Vector2.zero;
                    }
                    else if (count == 1)
                    {
                        _buffIconList[index].GetRectTransform().anchoredPosition = Vector2.right * 46.0f;
                    }
                    else if (count == 2)
                    {
                        _buffIconList[index].GetRectTransform().anchoredPosition = Vector2.one * 23.0f;
                    }
                }
                index++;
                count++;
            }
        }

        void BuffStart(Buff buff)
        {
            AddBuffIcon(buff);
            Restart();
        }

        void AddBuffIcon(Buff buff)
        {
            var icon = FindSameIcon(buff);

            // When a matching icon exists, only its value is updated and no second icon is
            // created.
            if (icon != null && icon.buff.buff == buff.buff)
            {
                icon.UpdateBuffValue(buff.value);
                return;
            }

            icon = BuffIconAsset.instance.BuildBattleBuffIcon(buff);
            _buffIconList.Add(icon);
            // Passing false for worldPositionStays keeps the icon's local layout relative to the
            // new parent.
            icon.transform.SetParent(_buffIconParent.transform, false);
        }

        void BuffEnd(Buff buff)
        {
            RemoveBuffIcon(buff);
            Restart();
        }

        void RemoveBuffIcon(Buff buff)
        {
            // Uses the same grouping as AddBuffIcon, so ending one attribute of a group removes
            // the icon the whole group shares.
            var icon = FindSameIcon(buff);
            if (icon == null)
            {
                return;
            }
            _buffIconList.Remove(icon);
            GameObject.Destroy(icon.gameObject);
        }

        BattleBuffIcon FindSameIcon(Buff buff)
        {
            // A Resist or Offense buff whose attribute falls in one of the two listed groups
            // matches any icon of the same kind and buff flag in that group, rather than needing
            // the exact attribute.
            var buffKind = (ActiveAbilityEffectMasterVO.BuffKinds)buff.kind;
            if (buffKind == ActiveAbilityEffectMasterVO.BuffKinds.Resist || buffKind == ActiveAbilityEffectMasterVO.BuffKinds.Offense)
            {
                switch ((GameInfoVO.ATTR)buff.attr)
                {
                    case GameInfoVO.ATTR.STRIKE:
                    case GameInfoVO.ATTR.CUT:
                    case GameInfoVO.ATTR.SPEAR:
                        // Here a STRIKE, CUT or SPEAR buff matches an icon whose attr is 1, 2 or
                        // 3.
                        return _buffIconList
                        .FirstOrDefault(icon => icon.buff.kind == buff.kind && icon.buff.buff == buff.buff && (icon.buff.attr == 1 || icon.buff.attr == 2 || icon.buff.attr == 3));
                    case GameInfoVO.ATTR.FIRE:
                    case GameInfoVO.ATTR.WATER:
                    case GameInfoVO.ATTR.WIND:
                    case GameInfoVO.ATTR.HOLY:
                    case GameInfoVO.ATTR.CURSE:
                        return _buffIconList
                        .FirstOrDefault(icon => icon.buff.kind == buff.kind && icon.buff.buff == buff.buff && (icon.buff.attr == 10 || icon.buff.attr == 11 || icon.buff.attr == 12 || icon.buff.attr == 20 || icon.buff.attr == 21));
                    default:
                        break;
                }
            }

            // All other kinds and attributes must match kind, buff flag and attr exactly.
            return _buffIconList
                .FirstOrDefault(icon => icon.buff.kind == buff.kind && icon.buff.buff == buff.buff && icon.buff.attr == buff.attr);
        }
    }
}
