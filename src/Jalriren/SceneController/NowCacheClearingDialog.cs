/*
 * Shows a blocking dialog while Unity's downloaded asset cache is cleared, then reports the
 * result. Open waits for the dialog's mode to first become Opened and then waits a further 250 ms.
 * Only after that does it call Caching.ClearCache, close itself and open a ConfirmDialog. The
 * onCacheCleared callback is passed to that ConfirmDialog only when clearing succeeds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jalriren.Util;

namespace Jalriren.SceneController
{
    /// <summary>
    /// キャッシュクリア中ダイアログ
    /// </summary>
    public class NowCacheClearingDialog : DialogBase
    {
        public Action onCacheCleared;

        public override void Open()
        {
            base.Open();

            // First() ends the subscription after the first Opened value, so later mode changes
            // cannot trigger a second clear.
            transform.ObserveEveryValueChanged(_ => this.mode)
                     .Where(a => a == Mode.Opened)
                     .First()
                     .Subscribe(mode => {
                                    // キャッシュが一旦ためられて、そこから表示するようだ。
                                    Observable.Timer(System.TimeSpan.FromMilliseconds(250))
                                              .Subscribe(_ =>{
                                                             // Close runs before the result dialog opens, so the
                                                             // clearing dialog and the confirm dialog are never
                                                             // both open from this path.
                                                             bool isSuccess = Caching.ClearCache();
                                                             Close();

                                                             // ClearCacheが成功しない場合もあるかもしれない
                                                             // のでその場合を考慮。
                                                             if (isSuccess) {
                                                                 ConfirmDialog confirmDialog = ConfirmDialog.Build("確認", "キャッシュクリアしました。", onCacheCleared, "決定");
                                                                 DialogManager.Open(confirmDialog);
                                                             }
                                                             else {
                                                                 ConfirmDialog confirmDialog = ConfirmDialog.Build("確認", "キャッシュクリアできませんでした。", null, "決定");
                                                                 DialogManager.Open(confirmDialog);
                                                             }

                                                             Utils.Log("Cache Cleared!" + isSuccess, Utils.LogLevel.INFO);
                                                         });
                                });
        }

        protected override void Dispose()
        {
            base.Dispose();
            // Each instance is created with Instantiate by its opener, so disposing also destroys
            // its GameObject.
            Destroy(gameObject);
        }
    }
}
