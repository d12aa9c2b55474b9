/*
 * Screen for choosing a guild icon, filled from all key ring masters. On decide it checks the
 * previous screen. A guild creation screen is re-initialized with the choice, which may be null,
 * and reopened. A guild screen is updated only when something is selected: the new icon path is
 * first sent to the server, and on reply the screen's guild data is updated and the screen
 * reopened. Any other previous screen is left alone.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.Util;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;

namespace Scenes.Guild
{
    public class GuildIconSelectScreen : ScreenBase
    {
        #region SerializeField
        [SerializeField]
        private GuildIconListScrollView _scrollView;
        #endregion

        public void Initialize(string firstSelectPath = "")
        {
            _scrollView.Init(App.core.keyRingMasterDic.Values.ToList(), firstSelectPath);
        }

        public void OnClickDecide()
        {
            KeyRingMasterVO selectedMaster = _scrollView.selectedKeyRingMaster;

            ScreenBase screenBase = ScreenManager.GetPreScreen(1);
            if(screenBase is CreateGuildScreen)
            {
                var createGuildScreen = screenBase as CreateGuildScreen;
                createGuildScreen.Initialize(selectedMaster);

                ScreenManager.Open(createGuildScreen, false, true, true);
            }
            else if(screenBase is GuildScreen && selectedMaster != null)
            {
                var guildScreen = screenBase as GuildScreen;
                var guildId = App.core.playerVO.guild_id;

                App.proxy.guildProxy.UpdateIconImage(guildId, selectedMaster.asset_bundle_keyring_icon_path, () =>
                {
                    var guildVO = guildScreen.guildVO;
                    guildVO.icon_name = selectedMaster.asset_bundle_keyring_icon_path;
                    guildScreen.Initialize(guildVO);

                    ScreenManager.Open(guildScreen, false, true, true);
                });
            }
        }
    }
}
