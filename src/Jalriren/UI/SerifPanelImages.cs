using UnityEngine;

namespace Jalriren.UI
{
    public class SerifPanelImages : MonoBehaviour
    {
        // セリフ表示に使う画像リスト
        // 0:女性１
        // 1:女性２
        // 2:女性３
        // 3:男性１
        // 4:男性２
        // 5:男性３
        // 6:幼女
        // 7:少女
        // 8:妖魔女
        // 9:情報（明るい）
        // 10:情報（暗い）
        // 11:宇宙人/侵略者
        // 12:特殊（卍）
        // 13:医者（？）
        // 14:男子１
        // 15:男子２
        // 16:俺もしくは男子
        // 17:わしもしくは老人
        // 18:男性３-1(立ち絵対応会話）

        public Sprite[] serif_panel_list;

        /// <summary>
        /// type indexes the array directly using the numbering above. An out-of-range type throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Sprite GetSerifPanelImage(int type)
        {
            return serif_panel_list[ type ];
        }
    }
}
