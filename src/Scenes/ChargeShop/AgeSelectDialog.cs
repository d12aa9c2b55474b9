/*
 * Records the player's chosen age bracket, then either asks about parental permission or finishes
 * at once. OnClickAgeButton saves the bracket to the shared AgeVerification before it branches, so
 * the choice is stored even if the player then answers no. The callback given to Initialize runs
 * only after this dialog has closed on a path that goes ahead.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Scenes.ChargeShop
{
    public class AgeSelectDialog : DialogBase
    {
        private Action _callback;


        public void Initialize(Action callback)
        {
            _callback = callback;
        }

        public void OnClickAgeButton(int ageType)
        {
            AgeVerification av = AgeVerification.Instance;
            av.ageType = ageType;
            av.Save();

            // Brackets 1 and 2 get a yes/no prompt asking whether a parent has given permission.
            // "Yes" closes this dialog and runs the callback, and "no" only closes it. Any other
            // bracket skips the prompt.
            if (ageType == 1 || ageType == 2)
            {
                YesNoDialog yesNoDialog = YesNoDialog.Build("年齢確認", "購入には本物のお金が必要です\n必ずお父さんやお母さんの許可(おゆるし)\nを得てから買ってください。\n\n<color=#ac1212>おゆるしはもらいましたか？</color>\n", () =>
                {
                    Close();
                    _callback();
                }, OnClickCancelButton, "はい", "いいえ");
                DialogManager.Open(yesNoDialog, true, false);
            }
            else
            {
                Close();
                _callback();
            }

        }

        public void OnClickCancelButton()
        {
            Close();
        }

    }
}
