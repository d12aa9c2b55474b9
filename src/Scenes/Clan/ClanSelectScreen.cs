/*
 * Picks the clan selection flow for a clan battle: the random player when isRandomClanBattle is
 * set, otherwise the optional one. Exactly one player is activated and given the data and close
 * callback, and the background image is hidden.
 */
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.VO;
using System;
using UnityEngine;

namespace Scenes.Clan
{
    public class ClanSelectScreen : ScreenBase
    {
        [SerializeField]
        private ClanRandomSelectPlayer _randomSelectPlayer;
        [SerializeField]
        private ClanOptionallySelectPlayer _optionallySelectPlayer;
        [SerializeField]
        private GameObject _bgImageGO;

        public void Initialize(ClanBattleMasterVO clanBattleMaster, Action closeCallback)
        {
            _bgImageGO.SetActive(false);
            // Each player is activated before Initialize, since Unity cannot start coroutines on
            // an inactive object and the random player starts one there.
            if (!clanBattleMaster.isRandomClanBattle)
            {
                _randomSelectPlayer.gameObject.SetActive(false);
                _optionallySelectPlayer.gameObject.SetActive(true);
                _optionallySelectPlayer.Initialize(clanBattleMaster, closeCallback);
            }
            else
            {
                _randomSelectPlayer.gameObject.SetActive(true);
                _optionallySelectPlayer.gameObject.SetActive(false);
                _randomSelectPlayer.Initialize(clanBattleMaster, closeCallback);
            }
        }
    }
}
