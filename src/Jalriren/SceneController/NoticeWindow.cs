/*
 * A dialog with only a close button; Close goes through the base class, and Dispose destroys the
 * game object after the base cleanup.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI.ListItem;
using Jalriren.VO;

namespace Jalriren.SceneController {
// メッセージを受け取ったときに出るダイアログ
    public class NoticeWindow : DialogBase {
        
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
