/*
 * Turns a member list into table rows for GuildMemberListItem. InitActions has to run before
 * UpdateScroll, because each row copies the callbacks held at that moment. amIAdmin on a row
 * compares the local player's role with that member's role.
 */
using Jalriren.Core;
using Jalriren.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalriren.VO;

namespace Scenes.Guild
{
    public class GuildMemberScrollView : TableViewController<GuildMemberListItemData>
    {
        [SerializeField]
        private float _cellHeightAtIndex = 72;

        private Action<Jalriren.VO.PlayerVOBase> _onClickAuthorize;
        private Action<Jalriren.VO.PlayerVOBase> _onClickKick;
        private Action<Jalriren.VO.PlayerVOBase> _onClickListItem;

        public void InitActions(Action<Jalriren.VO.PlayerVOBase> onClickListItem, Action<Jalriren.VO.PlayerVOBase> onClickAuthorize, Action<Jalriren.VO.PlayerVOBase> onClickKick)
        {
            _onClickAuthorize = onClickAuthorize;
            _onClickKick = onClickKick;
            _onClickListItem = onClickListItem;
        }

        public void UpdateScroll(List<Jalriren.VO.GuildMemberVO> vos)
        {

            var tableData = new List<GuildMemberListItemData>();

            // If the local player is not in the list, every row gets amIAdmin false.
            var myGuildMemberVO = vos.FirstOrDefault(a => a.player_vo.id == App.core.playerVO.id);
            foreach (var vo in vos)
            {
                var data = new GuildMemberListItemData();
                data.guildMemberVO = vo;
                data.onClickAuthorize = _onClickAuthorize;
                data.onClickKick = _onClickKick;
                data.onClickListItem = _onClickListItem;
                data.amIAdmin = false;
                if (myGuildMemberVO != null)
                {
                    // A lower role number on the local player counts: local role 1 with row role 2
                    // gives true, and equal roles give false.
                    data.amIAdmin = vo.role > myGuildMemberVO.role;
                }

                tableData.Add(data);
            }

            // The table data is replaced as a whole and then redrawn, so rows from an earlier call
            // are not kept.
            this.tableData = tableData;
            UpdateContents();
        }

        /// <summary>
        /// All rows share one serialized height.
        /// </summary>
        protected override float CellHeightAtIndex(int index)
        {
            return _cellHeightAtIndex;
        }
    }
}
