/*
 * Carries the server's login response. As soon as Unity finishes deserializing it, it installs the
 * player, units, items, login bonuses and banners into App.core and rebuilds the current matching
 * list. Nothing is applied until App is initialized. If a real-time client exists and a player was
 * already loaded, the player channel is closed before the swap and opened again after it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Jalriren.Core;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
    [Serializable]
    public class LoginResultVO : ISerializationCallbackReceiver
    {
        public string assets_version;
        public string faye_url;
        public string authenticity_token;
        public string uuid;
        public string client_id;
        public PlayerVO player;
        public List<UnitVO> units;
        public List<ItemVO> items;
        public List<LoginBonusVO> login_bonus;
        public List<MatchingVO> matchings;
        public List<HomeBannerVO> home_banners;

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            // Deserializing before App is ready fills the fields but copies nothing into App.core.
            if (!App.Inisialized) return;

            // Remembers whether the channel was closed here, so it is reopened only in that case.
            bool isPlayerChSubscribed = false;

            //FayeConnectorが存在し、退避済でない場合は、チャンネル切断を行う
            if (App.proxy.fayeProxy.HasClient && App.core.playerVO != null)
            {
                App.proxy.fayeProxy.ClosePlayerCh();
                isPlayerChSubscribed = true;
            }

            App.core.playerVO = player;
            App.core.unitVOs = units;
            App.core.items = items;
            App.core.loginBonusVOs = login_bonus;
            App.core.homeBannerVOs = home_banners;
            // Cleared before the refill, so matchings from an earlier login do not remain.
            App.core.currentMatchingList.Clear();
           
			foreach (MatchingVO matchingVo in matchings)
			{
				// Keeps only matchings whose required_rank is at or below the new player's rank;
				// with no player, none are added.
				if (App.core.playerVO != null && matchingVo.required_rank <= App.core.playerVO.rank)
				{

					App.core.currentMatchingList.Add(matchingVo);
				}
			}
            //すでに追加済のものは弾く
            App.core.UpdateExistenceMatchingList();

            if (isPlayerChSubscribed)
            {
                App.proxy.fayeProxy.OpenPlayerCh();
            }
        }
    }
}
