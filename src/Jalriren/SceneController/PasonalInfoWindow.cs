/*
 * A dialog with only a close button; closing uses the base Close, and Dispose then destroys the
 * game object after the base cleanup.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI.ListItem;
using Jalriren.VO;


namespace Jalriren.SceneController {
// 個人設定ダイアログ
    public class PasonalInfoWindow : DialogBase {
        
        // 「閉じる」ボタンタップ時
        public void OnClickCloseButton() {
            Close();
        }
         
        protected override void Dispose() {
            base.Dispose();
            Destroy(gameObject);
        }
    }
}
