using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine.UI;

namespace Jalriren.TapStart
{
    /// <summary>
    /// タイトルのメニューダイアログ。
    /// </summary>
    public class TitleMenuDialog : DialogBase
    {
    }
}
