/*
 * Confirms a summon before it runs: Initalize looks up the gacha master and its currency item,
 * then shows the amount held against price times shot number. OnClickDecide either opens the
 * selection screen for select-type gachas or loads the result scene for the chosen shot number.
 * While tutorial 11 is locked, the cancel button is hidden and clicking the modal does nothing, so
 * the player must decide.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Gacha
{
    public class GachaConfirmDialog : DialogBase
    {
        [SerializeField] private Shared.Icon.ItemIconBase _itemIcon = null;
        [SerializeField] private Text _itemName = null;
        [SerializeField] private Text _haveNum = null;
        [SerializeField] private Text _requireNum = null;
        [SerializeField] private Text _description = null;
        [SerializeField] private GameObject _cancelButtonGO = null;
        [SerializeField] private GachaSelectScreen _gachaSelectScreen = null;

        private GachaMasterVO _gachaMaster;
        private int _shotNum;

        public override Action onClickModal {
            get { return App.core.playerVO.IsUnlockTutorial(11) ? base.onClickModal : () => { }; }
        }

        public void Initalize(int gachaCode, int ShotNum)
        {
            _gachaMaster = MasterVO.Instance.GachaMasterDic[gachaCode];
            _shotNum = ShotNum;

            _cancelButtonGO.SetActive(App.core.playerVO.IsUnlockTutorial(11));

            var itemMaster = MasterVO.Instance.ItemMasterDic[_gachaMaster.currency_item_code];
            _itemIcon.InitializeBase(itemMaster.code);
            _itemName.text = itemMaster.name;
            // The required amount is the single price times shots, for example 150 with 10 shots
            // gives 1500.
            _requireNum.text = Utils.ConvertIntegerToCommaString(_gachaMaster.price * _shotNum);
            _haveNum.text = Utils.ConvertIntegerToCommaString(itemMaster.have_num);
            _description.text = MasterVO.Instance.ItemMasterDic[_gachaMaster.currency_item_code].name + "を消費して召喚を" + _shotNum.ToString() + "回行います\nよろしいですか？";
        }

        public void OnClickDecide()
        {
            // Select-type gachas take this branch whatever the shot number: the dialog closes, the
            // step masters load, and the selection screen opens on the entry for the player's
            // step_count, or step 1 with no record.
            if (_gachaMaster.select_count > 0)
            {
                Close();

                var selectScreen = Instantiate(_gachaSelectScreen);
                App.proxy.gachaProxy.LoadGachaStepMasters(_gachaMaster.code, (stepMasterDic) =>
                {
                    var stepCount = App.core.playerVO.gachas.FirstOrDefault(a => a.gacha_code == _gachaMaster.code)?.step_count ?? 1;
                    selectScreen.Initialize(stepMasterDic[stepCount], _gachaMaster.select_count, (a) =>
                    {
                        // The chosen items are turned into their codes, and the selection screen's
                        // Close is passed to the result load.
                        GachaResultSceneController.LoadAsSelect(_gachaMaster.code, a.Select(__ => __.code).ToList(), selectScreen.Close);
                    });

                    ScreenManager.Open(selectScreen, false, true, true);
                });
            }
            else if (_shotNum == 1)
            {
                GachaResultSceneController.Load(_gachaMaster.code, false, () => Close());
            }
            else if (_shotNum == 10)
            {
                GachaResultSceneController.Load(_gachaMaster.code, true, () => Close());
            }
            else if (_shotNum == 5)
            {
                GachaResultSceneController.LoadAsFiveShot(_gachaMaster.code, () => Close());
            }
        }
    }
}
