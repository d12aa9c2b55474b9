/*
 * Shared UI constants: colors for damage, healing, critical hits, toggles, disabled text and
 * filter backgrounds, plus ten party numeral strings and ten party power color strings.
 */
using UnityEngine;

namespace Jalriren.StaticValue
{
    /// <summary>
    /// Many color components are written as a value over 256 or over 255, so 188 / 256f is about
    /// 0.734. Colors built without an alpha argument get an alpha of 1. PARTY_NUM_TEXT and
    /// PARTY_POWR_COLOR_TABLE each hold ten entries, so indexes 0 to 9 are valid, and the last five
    /// entries of the color table repeat its first five. The color table holds "#rrggbb" strings,
    /// not Color values. Like most fields here it is static but not readonly, so a write changes
    /// the value for every user.
    /// </summary>
    public class UIStaticValues
    {
        // 被ダメ、暗くした時の色
        public static Color DARK_COLOR = new Color(0.296875f, 0.296875f, 0.296875f, 1.0f);
        // 味方・敵からの被ダメージの色
        public static Color OTHER_DAMAGE_COLOR = new Color(188 / 256f, 188 / 256f, 188 / 256f);
        // プレイヤーからの被ダメージの色
        public static Color FROM_ENEMY_DAMAGE_COLOR = new Color(1, 96 / 256f, 96 / 256f);
        // HP回復の色
        public static Color HP_HEAL_COLOR = new Color(135 / 256f, 1, 171 / 256f);
        // MP回復の色
        public static Color MP_HEAL_COLOR = new Color(135 / 256f, 230 / 256f, 1);
        // MP被ダメの色
        public static Color MP_DAMAGE_COLOR = new Color(0, 148 / 256f, 169 / 256f);
        // CRITICALの色
        public static Color CRITICAL_DAMAGE_COLOR = new Color(254 / 256f, 218 / 256f, 90 / 255f);
        //有効化しているトグルの文字の色
        public static Color ENABLE_TOGGLE_TEXT_COLOR = new Color(1.0f, 0.953125f, 0.90625f, 1);
        //無効化しているトグルの文字の色
        public static Color DISABLE_TOGGLE_TEXT_COLOR = new Color(0.59375f, 0.56640625f, 0.5390625f, 1);
        //無効化している文字の色
        public static Color DISABLE_TEXT_COLOR = new Color(217 / 255f, 21 / 255f, 58 / 255f);
        // フィルタ 強化エリアの背景色
        public static Color UP_STATUS_BG_COLOR = new Color(165 / 255f, 2 / 255f, 18 / 255f);
        // フィルタ 弱体エリアの背景色
        public static Color DOWN_STATUS_BG_COLOR = new Color(40 / 255f, 64 / 255f, 176 / 255f);
        /*
         * パーティ画面　番号用テキスト
         */
        public static readonly string[] PARTY_NUM_TEXT = { "壱", "弐", "参", "肆", "伍", "陸", "漆", "捌", "玖", "拾" };
        /*
         * パーティ画面　パーティ戦闘力用色
         */
        public static string[] PARTY_POWR_COLOR_TABLE = { "#ff7f5c", "#ffc436", "#ccd26c",
                                                         "#9ef3f6", "#c5b3f7", "#ff7f5c",
                                                         "#ffc436", "#ccd26c", "#9ef3f6",
                                                         "#c5b3f7"
                                                       };
    }
}
