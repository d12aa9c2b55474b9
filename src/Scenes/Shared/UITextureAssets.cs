namespace Scenes.Shared
{
    using UnityEngine;

    /// <summary>
    /// Scene-held bank of shared interface textures and sprites, set in the inspector and read by
    /// screens that pick an image by rank, rarity, role or weapon.
    /// </summary>
    public class UITextureAssets : MonoBehaviour
    {

        // Battle
        public Texture2D iconAttrCrash;
        /// <summary>
        /// Battle attribute icons, one field per attribute.
        /// </summary>
        public Texture2D iconAttrCut;
        public Texture2D iconAttrPierce;
        public Texture2D iconAttrFire;
        public Texture2D iconAttrWater;
        public Texture2D iconAttrWind;
        public Texture2D iconAttrLight;
        public Texture2D iconAttrDark;

        // ソウルランク  Btl_Gua_Rankdis_XXX
        public Texture2D rankWhite;
        /// <summary>
        /// Soul rank badges run from white up to rainbow; the field names keep their existing
        /// spelling, so renaming them loses the inspector assignment.
        /// </summary>
        public Texture2D rankBronze;
        public Texture2D rankSilber;
        public Texture2D rankGold;
        public Texture2D rankPurple;
        public Texture2D rankRaibow;

        // ４．２．３ ランキング「全体ランキング」(PlayerRankingMain)
        public Texture2D iconRankingNormal;
        /// <summary>
        /// Ranking medal icons: normal for ordinary places, and bronze, silver and gold for the top
        /// three.
        /// </summary>
        public Texture2D iconRankingBronze;
        public Texture2D iconRankingSilver;
        public Texture2D iconRankingGold;

        // ガーディアン選択 (UnitListUpDeployGuardian)
        public Texture2D emptyBase;
        /// <summary>
        /// Guardian selection bases, one per soul rank plus an empty base for an unfilled slot.
        /// </summary>
        public Texture2D whiteBase;
        public Texture2D bronzeBase;
        public Texture2D silverBase;
        public Texture2D goldBase;
        public Texture2D purpleBase;
        public Texture2D rainbowBase;

        [Header("各ソウルランクの文字画像")]
        public Texture2D whiteLabel;
        /// <summary>
        /// Text images for each soul rank, in the same order as the badges and bases above.
        /// </summary>
        public Texture2D bronzeLabel;
        public Texture2D silberLabel;
        public Texture2D goldLabel;
        public Texture2D purpleLabel;
        public Texture2D rainbowLabel;

        /// <summary>
        /// デフォルトスタイルの0-9の数字
        /// </summary>
        public Sprite[] defaultNums;

        /// <summary>
        /// デフォルトな/
        /// </summary>
        public Sprite defaultSlash;

        /// <summary>
        /// デフォルトスタイルの.
        /// </summary>
        public Sprite defaultDot;

        /// <summary>
        /// デフォルトスタイルの"'s"
        /// </summary>
        public Sprite defaultSecond;

        /// <summary>
        /// 横幅がデフォで狭いMPスタイルの0-9の数字
        /// </summary>
        public Sprite[] mpNums;

        /// <summary>
        /// 横がデフォより狭い数字。MPコストでも使える。専用に用意しても良い
        /// </summary>
        public Sprite[] demiNums;

        /// <summary>
        /// 【耐】印
        /// </summary>
        public Sprite resist;

        // ガチャ画面アセット

        /// <summary>
        /// N
        /// </summary>
        public Texture2D nRarityIcon;

        /// <summary>
        /// R
        /// </summary>
        public Texture2D rRarityIcon;

        /// <summary>
        /// SR
        /// </summary>
        public Texture2D srRarityIcon;

        /// <summary>
        /// SRM
        /// </summary>
        public Texture2D srmRarityIcon;

        /// <summary>
        /// 伝説
        /// </summary>
        public Texture2D legendRarityIcon;

        /// <summary>
        /// ガチャ結果画面Nの文字
        /// </summary>
        public Texture2D nRarityLabel;

        /// <summary>
        /// ガチャ結果画面Rの文字
        /// </summary>
        public Texture2D rRarityLabel;

        /// <summary>
        /// ガチャ結果画面SRの文字
        /// </summary>
        public Texture2D srRarityLabel;

        /// <summary>
        /// ガチャ結果画面SRMの文字
        /// </summary>
        public Texture2D srmRarityLabel;

        /// <summary>
        /// ガチャ結果画面伝説文字
        /// </summary>
        public Texture2D legendRarityLabel;

        // パーティー編成画面

        /// <summary>
        /// 前衛
        /// </summary>
        public Texture2D frontIcon;

        /// <summary>
        /// 中衛
        /// </summary>
        public Texture2D middleIcon;

        /// <summary>
        /// 後衛
        /// </summary>
        public Texture2D rearIcon;

        /// <summary>
        /// Weapon type icons, one field per weapon kind; the screen that reads them decides which
        /// one applies.
        /// </summary>
        public Texture2D shieldIcon;

        public Texture2D swordIcon;

        public Texture2D spearIcon;

        public Texture2D twinSwordIcon;

        public Texture2D fistIcon;

        public Texture2D bowIcon;

        public Texture2D malletIcon;

        public Texture2D largeSwordIcon;

        public Texture2D sickleIcon;

        public Texture2D mageIcon;

        public Texture2D gemIcon;

        public Texture2D caneIcon;

        public Texture2D spilitIcon;

        // ガーディアン選択画面
        /// <summary>
        /// ガーディアンHP
        /// </summary>
        public Texture2D guardianHpIcon;
        /// <summary>
        /// ガーディアン攻撃力
        /// </summary>
        public Texture2D guardianAttackIcon;
        /// <summary>
        /// ガーディアン魔力
        /// </summary>
        public Texture2D guardianMAttackIcon;
        /// <summary>
        /// ガーディアン防御力
        /// </summary>
        public Texture2D guardianDefenceIcon;
        /// <summary>
        /// ガーディアン抵抗
        /// </summary>
        public Texture2D guardianMDefenceIcon;

        /// <summary>
        /// サタナエル・ジェラ
        /// </summary>
        public Texture2D saturnaelIcon;

        /// <summary>
        /// サタナエル・ジェラ
        /// </summary>
        public Texture2D saturnaelFaceIcon;

        /// <summary>
        /// サタナエル・ジェラ
        /// </summary>
        public Texture2D saturnaelLabelImage;

        /// <summary>
        /// ベルフェゴール・ラーズ
        /// </summary>
        public Texture2D beelzebubIcon;

        /// <summary>
        /// ベルフェゴール・ラーズ
        /// </summary>
        public Texture2D beelzebubFaceIcon;

        /// <summary>
        /// ベルフェゴール・ラーズ
        /// </summary>
        public Texture2D beelzebubLabelImage;

        /// <summary>
        /// アザゼル・イア
        /// </summary>
        public Texture2D azazelIcon;

        /// <summary>
        /// アザゼル・イア
        /// </summary>
        public Texture2D azazelFaceIcon;

        /// <summary>
        /// アザゼル・イア
        /// </summary>
        public Texture2D azazelLabelImage;

        /// <summary>
        /// サマエル・イア
        /// </summary>
        public Texture2D samaelIcon;

        /// <summary>
        /// サマエル・イア
        /// </summary>
        public Texture2D samaelFaceIcon;

        /// <summary>
        /// サマエル・イア
        /// </summary>
        public Texture2D samaelLabelImage;

        /// <summary>
        /// Room icons come in pairs, a normal one and a smaller variant marked with S.
        /// </summary>
        public Texture2D whiteRoomIcon;
        public Texture2D whiteRoomIconS;
        public Texture2D redRoomIcon;
        public Texture2D redRoomIconS;
        public Texture2D greenRoomIcon;
        public Texture2D greenRoomIconS;
        public Texture2D blueRoomIcon;
        public Texture2D blueRoomIconS;



        /// <summary>
        /// アイコンがない用
        /// </summary>
        public Texture2D emptyIcon;

    }
}
