/*
 * Shows the player's free and paid power as delimited numbers, read once when Initialize runs.
 */
using Jalriren.Extensions;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;

namespace Scenes.Home
{
    public class PowerDialog : DialogBase
    {
        [SerializeField] private Text _freePowerText;
        [SerializeField] private Text _paidPowerText;

        public void Initialize()
        {
            var playerVO = App.core.playerVO;
            _freePowerText.text = playerVO.free_power.NumberWithDelimiter();
            _paidPowerText.text = playerVO.paid_power.NumberWithDelimiter();
        }
    }
}
