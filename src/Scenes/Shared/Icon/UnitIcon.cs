/*
 * Fills a unit icon prefab from either a unit master record or an owned unit record: face texture,
 * rarity, kind, force, rank frame, love and favorite markers, cost digits and a status line chosen
 * by the list's sort type. Child parts are found by object name on first use and cached, and each
 * part is skipped when it is absent. The face texture loads asynchronously, and only one load
 * subscription is kept; it is disposed before a new load starts and after the texture arrives.
 * Other methods recolor parts or recompute the cost for support-party editing.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using DG.Tweening;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.Icon {
    /// <summary>
    /// ユニットのアイコン
    /// </summary>
    public class UnitIcon : MonoBehaviour {
        //-------------------------------------------------------
        // Variables
        //-------------------------------------------------------
        private RawImage _unitIconRawImage = null;
        /// <summary>
        /// Each cached part stays null until its property finds the named child. A failed lookup is
        /// retried on every later access, because the field remains null.
        /// </summary>
        private Text _statusText           = null;
        private RarityIcon _rarityIcon     = null;
        private EmptyIcon _emptyIcon       = null;
        private LoveIcon _loveIcon         = null;
        private Image _favoriteIcon        = null;
        private RawImage _rankFrameImage   = null;
        private ImageNum _costImageNum     = null;
        private UnitKindIcon _unitKindIcon = null;
        private ForceIcon _forceIcon       = null;

        //-------------------------------------------------------
        // Properties
        //-------------------------------------------------------
        private Jalriren.VO.UnitVO _unitVO = null;
        /// <summary>
        /// _hp and _mp hold the values shown for the HP and MP sort types; they come from
        /// Initialize's arguments or from the unit's own status.
        /// </summary>
        private int _hp = 0;
        private int _mp = 0;

        //-------------------------------------------------------
        // Variables
        //-------------------------------------------------------
        private IDisposable _loadSubscription = null;

        //-------------------------------------------------------
        // Properties
        //-------------------------------------------------------
        private RawImage unitIconRawImage {
            // Looks up the child named Face through FindDeep and caches its RawImage; the part
            // properties below follow the same pattern with their own child names and component
            // types.
            get {
                if(_unitIconRawImage == null){
                    GameObject obj = this.FindDeep("Face");
                    if(obj != null){
                        _unitIconRawImage = obj.GetComponent<RawImage>();
                    }
                }
                return _unitIconRawImage;
            }
        }

        private Text statusText {
            get {
                if(_statusText == null){
                    GameObject obj = this.FindDeep("StatusText");
                    if(obj != null){
                        _statusText = obj.GetComponent<Text>();
                    }
                }
                return _statusText;
            }
        }

        private RarityIcon rarityIcon {
            get {
                if(_rarityIcon == null){
                    GameObject obj = this.FindDeep("RarityIcon");
                    if(obj != null){
                        _rarityIcon = obj.GetComponent<RarityIcon>();
                    }
                }
                return _rarityIcon;
            }
        }

        private EmptyIcon emptyIcon {
            get {
                if(_emptyIcon == null){
                    GameObject obj = this.FindDeep("EmptyIcon");
                    if(obj != null){
                        _emptyIcon = obj.GetComponent<EmptyIcon>();
                    }
                }
                return _emptyIcon;
            }
        }

        private LoveIcon loveIcon {
            get {
                if(_loveIcon == null){
                    GameObject obj = this.FindDeep("LoveIcon");
                    if(obj != null){
                        _loveIcon = obj.GetComponent<LoveIcon>();
                    }
                }
                return _loveIcon;
            }
        }

        private Image favoriteIcon {
            get {
                if(_favoriteIcon == null){
                    GameObject obj = this.FindDeep("FavoriteIcon");
                    if(obj != null){
                        _favoriteIcon = obj.GetComponent<Image>();
                    }
                }
                return _favoriteIcon;
            }
        }

        private RawImage rankFrameImage {
            get {
                if(_rankFrameImage == null){
                    GameObject obj = this.FindDeep("RankFrame");
                    if(obj != null){
                        _rankFrameImage = obj.GetComponent<RawImage>();
                    }
                }
                return _rankFrameImage;
            }
        }

        private ImageNum costImageNum {
            get {
                if(_costImageNum == null){
                    GameObject obj = this.FindDeep("CostImageNum");
                    if(obj != null){
                        _costImageNum = obj.GetComponent<ImageNum>();
                    }
                }
                return _costImageNum;
            }
        }

        private UnitKindIcon unitKindIcon {
            get
            {
                if(_unitKindIcon == null){
                    GameObject obj = this.FindDeep("UnitKindIcon");
                    if(obj != null){
                        _unitKindIcon = obj.GetComponent<UnitKindIcon>();
                    }
                }
                return _unitKindIcon;
            }
        }

        private ForceIcon forceIcon
        {
            get
            {
                if(_forceIcon == null)
                {
                    GameObject obj = this.FindDeep("ForceIcon");
                    if(obj != null)
                    {
                        _forceIcon = obj.GetComponent<ForceIcon>();
                    }
                }
                return _forceIcon;
            }
        }

        //-------------------------------------------------------
        // Public Methods
        //-------------------------------------------------------
        /// <summary>
        /// マスタデータでのセットアップ
        /// </summary>
        public void Initialize(Jalriren.VO.UnitMasterVO unitMasterVO) {
            // Any pending face load is released first, because the private SetUnitFaceIcon
            // overload overwrites the subscription field without disposing it.
            DisposeLoadSubscription();
            SetUnitFaceIcon(unitMasterVO.face_icon_path);
            if(unitKindIcon != null){
                unitKindIcon.Set(unitMasterVO.kind);
            }
            // When the frame is present it gets rankWhite here, since no enhancement level is
            // used. The rarity, empty, love, favorite and cost parts are left untouched, and so is
            // _unitVO.
            if(rankFrameImage != null){
                rankFrameImage.texture = Jalriren.Core.App.uiAssets.rankWhite;
            }
            if(forceIcon != null)
            {
                forceIcon.SetIcon(unitMasterVO.group);
            }
        }

        public void Initialize(Jalriren.VO.UnitVO unitVO, int sortType, int hp = -1, int mp = -1, bool noEquip = false) {
            // _unitVO must be set before SetStatusText and SetCostForSupportList run, since both
            // read from it.
            _unitVO = unitVO;
            // A hp or mp of -1 means use the unit's own status. For example, hp = -1 takes
            // unitVO.statusVO.hp, while hp = 250 shows 250 under the HP sort. noEquip is passed on
            // to the status and power lookups.
            _hp = (hp != -1)? hp: unitVO.statusVO.hp;
            _mp = (mp != -1)? mp: unitVO.statusVO.mp;

            SetUnitFaceIcon(unitVO);
            if(rarityIcon != null){
                rarityIcon.SetIcon(unitVO.unitMaster.rarity);
            }
            if(emptyIcon != null){
                emptyIcon.SetIcon(unitVO.empty_flg);
            }
            if(statusText != null){
                // Only reached when the StatusText child exists, since SetStatusText uses
                // statusText without its own check.
                SetStatusText(sortType, noEquip);
            }
            if(unitKindIcon != null){
                unitKindIcon.Set(_unitVO.unitMaster.kind);
            }
            if(loveIcon != null){
                loveIcon.SetIcon(_unitVO.grade);
            }
            if(favoriteIcon != null){
                // The favorite marker is shown or hidden by activating its object rather than by
                // changing its image.
                favoriteIcon.gameObject.SetActive(_unitVO.favorited);
            }
            if(costImageNum != null){
                // The cost digits are right-aligned. SetCostForSupportList can later redraw them
                // with a scaled value and color.
                costImageNum.CreateNum(_unitVO.cost, ImageNum.ALIGNMENT.RIGHT);
            }
            if(forceIcon != null)
            {
                forceIcon.SetIcon(_unitVO.unitMaster.group);
            }
            if(rankFrameImage != null){
                Texture rankTexture = null;
                // A level with no grade entry falls back to the white frame. The check uses LINQ
                // Contains over the dictionary's key collection.
                if (!Jalriren.Core.App.core.enhancemetnGradeMasterDic.Keys.Contains(unitVO.enhancement_level))
                {
                    // ランクが無い場合
                    rankTexture = Jalriren.Core.App.uiAssets.rankWhite;
                }
                else{
                    // Grades map to frame textures: WHITE to rankWhite, BRONZE to rankBronze,
                    // SILVER to rankSilber, GOLD to rankGold, LAPISLAZULI to rankPurple and
                    // RAINBOW to rankRaibow.
                    switch(Jalriren.Core.App.core.enhancemetnGradeMasterDic[unitVO.enhancement_level].grade){
                        case (int)EnhancementGradeMasterVO.SOUL_GRADE_COLOR.WHITE:
                            rankTexture = Jalriren.Core.App.uiAssets.rankWhite;
                            break;
                        case (int)EnhancementGradeMasterVO.SOUL_GRADE_COLOR.BRONZE:
                            rankTexture = Jalriren.Core.App.uiAssets.rankBronze;
                            break;
                        case (int)EnhancementGradeMasterVO.SOUL_GRADE_COLOR.SILVER:
                            rankTexture = Jalriren.Core.App.uiAssets.rankSilber;
                            break;
                        case (int)EnhancementGradeMasterVO.SOUL_GRADE_COLOR.GOLD:
                            rankTexture = Jalriren.Core.App.uiAssets.rankGold;
                            break;
                        case (int)EnhancementGradeMasterVO.SOUL_GRADE_COLOR.LAPISLAZULI:
                            rankTexture = Jalriren.Core.App.uiAssets.rankPurple;
                            break;
                        case (int)EnhancementGradeMasterVO.SOUL_GRADE_COLOR.RAINBOW:
                            rankTexture = Jalriren.Core.App.uiAssets.rankRaibow;
                            break;
                    }
                }
                // If the grade matches none of the cases, rankTexture is still null and the
                // frame's texture is cleared.
                rankFrameImage.texture = rankTexture;
            }
        }

        /// <summary>
        /// Tints the rarity and kind parts through their child graphics, and the face and rank
        /// frame directly. The love, favorite, empty, cost and force parts keep their colors.
        /// </summary>
        public void SetIconColor(Color color) {
            // レアリティのイメージを変える
            if(rarityIcon != null){
                SetChildIconColor(rarityIcon.transform, color);
            }
            // ユニット種種別のイメージを変える
            if(unitKindIcon != null){
                SetChildIconColor(unitKindIcon.transform, color);
            }
            // FaceIconのをイメージを変える
            if(unitIconRawImage != null){
                unitIconRawImage.color = color;
            }
            // RankIconのイメージを変える
            if(rankFrameImage != null){
                rankFrameImage.color = color;
            }
        }

        private void SetChildIconColor(Transform target, Color color) {
            // Iterating a Transform visits only its direct children, so the target's own graphic
            // and deeper descendants are not tinted. Each child needs a MaskableGraphic, because
            // the GetComponent result is used without a check.
            foreach(Transform child in target){
                MaskableGraphic maskableGraphic = child.GetComponent<MaskableGraphic>();
                maskableGraphic.color = color;
            }
        }

        /// <summary>
        /// face画像の色の設定を行います.
        /// </summary>
        /// <param name="color">設定する色</param>
        public void SetFaceIconImage(Color color) {
            // Recolors only the face, unlike SetIconColor, which also tints the rarity, kind and
            // rank frame parts.
            if(unitIconRawImage != null){
                unitIconRawImage.color = color;
            }
        }

        /// <summary>
        /// サポートパーティ編成時のユニットのコストを表示します
        /// </summary>
        public void SetCostForSupportList(bool isEditBattleParty=true) {
            Color textColor;

            // Requires the UnitVO overload of Initialize to have run, since _unitVO is read here.
            // costImageNum is also used without a null check, so the CostImageNum child must
            // exist.
            int cost = _unitVO.cost;
            if(isEditBattleParty) {
                // Battle-party editing shows the full cost with the color parsed from the first
                // hex string.
                ColorUtility.TryParseHtmlString("#FFFFFFFF", out textColor);
            }
            else {
                // support_unit_cost_ratio is divided by 1000 and the product is floored. Cost 25
                // with ratio 500 gives 12.5, shown as 12; with ratio 1000 the full 25 is shown.
                cost = (int)System.Math.Floor(_unitVO.cost * (Jalriren.Core.App.core.gameInfoVO.support_unit_cost_ratio / 1000d));
                costImageNum.CreateNum(cost, ImageNum.ALIGNMENT.RIGHT);
                ColorUtility.TryParseHtmlString("#FFE162FF", out textColor);
            }

            // These two calls run in both branches, so the digits end up showing the chosen cost
            // and color.
            costImageNum.CreateNum(cost, ImageNum.ALIGNMENT.RIGHT);
            costImageNum.SetColor(textColor);
        }

        /// <summary>
        /// face画像のマテリアルの変更を行います
        /// </summary>
        /// <param name="material">変更するマテリアル</param>
        public void SetFaceIconMaterial(Material material) {
            // Uses unitIconRawImage without a null check, so the Face child must exist.
            unitIconRawImage.material = material;
        }

        public void SetUnitFaceIcon(Jalriren.VO.UnitVO unitVO) {
            // Disposing here lets this public entry point be called repeatedly; only the newest
            // call's subscription is kept.
            DisposeLoadSubscription();
            SetUnitFaceIcon(unitVO.face_icon_image_path);
        }

        /// <summary>
        /// The master-data Initialize calls this directly after disposing the previous load.
        /// </summary>
        private void SetUnitFaceIcon(string faceIconPath) {
            if(unitIconRawImage != null){
                // The face stays hidden until the texture arrives, so the previous face does not
                // show during the load.
                unitIconRawImage.enabled = false;
                _loadSubscription = SceneLoader.Instance.LoadAssetBundleAsync(faceIconPath, (asset) => {
                    // Goes through the property, which checks the cached image again and may look
                    // up the Face child again if the image was destroyed.
                    if(unitIconRawImage != null) {
                        unitIconRawImage.texture = (Texture2D)asset;
                        // The subscription is released once the texture is applied, so a later
                        // Initialize has nothing left to dispose.
                        DisposeLoadSubscription();
                        unitIconRawImage.enabled = true;
                    }
                });
            }
        }

        private void DisposeLoadSubscription() {
            if(_loadSubscription != null) {
                _loadSubscription.Dispose();
                _loadSubscription = null;
            }
        }

        private void SetStatusText(int sortType, bool noEquip) {
            // The status line is hidden only for the RARITY sort type, whose case below leaves the
            // text unchanged.
            statusText.gameObject.SetActive(Scenes.Shared.UnitList.UnitSortBalloon.TYPE.RARITY!=(Scenes.Shared.UnitList.UnitSortBalloon.TYPE)sortType);
            // status supplies the values for the ATK, M_ATK, DEF, M_DEF, MIND, AGI and resistance
            // sorts. HP and MP use _hp and _mp instead, and POWER asks the unit directly.
            Jalriren.VO.StatusVO status = _unitVO.GetStatusVO(noEquip);
            // The color is reset to white on each call, so a max-level highlight from an earlier
            // call does not remain.
            statusText.color = Color.white;
            switch((Scenes.Shared.UnitList.UnitSortBalloon.TYPE)sortType){
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.RARITY:           break;
                // LEVEL, LOVE and COST all show the job level; for example, job_level 40 gives
                // Lv.40. They switch to the highlight color when job_level equals max_level.
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.LEVEL:
                    statusText.text = "Lv." + _unitVO.job_level.ToString();
                    if(_unitVO.job_level == _unitVO.max_level){
                        statusText.color = new Color(252f/255f, 225f/255f, 78f/255f);
                    }
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.POWER:
                    statusText.text = _unitVO.GetPower(noEquip).ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.LOVE:
                    statusText.text = "Lv." + _unitVO.job_level.ToString();
                    if(_unitVO.job_level == _unitVO.max_level){
                        statusText.color = new Color(252f/255f, 225f/255f, 78f/255f);
                    }
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.SOUL:
                    // The unit's enhancement_code selects an enhancement entry, and that entry's
                    // level keys the grade table. The shown number is grade + 1, so grade 0
                    // appears as 1.
                    Jalriren.VO.EnhancementGradeMasterVO enhancementGradeMasterVO=Jalriren.Core.App.core.enhancemetnGradeMasterDic[Jalriren.Core.App.core.enhancementMasterDic[_unitVO.enhancement_code].level];
                    statusText.text=(enhancementGradeMasterVO.grade+1).ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.HP:
                    statusText.text = _hp.ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.MP:
                    statusText.text = _mp.ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.ATK:
                    statusText.text = status.physical_offence.ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.M_ATK:
                    statusText.text = status.magical_offence.ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.DEF:
                    statusText.text = status.physical_defence.ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.M_DEF:
                    statusText.text = status.magical_defence.ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.MIND:
                    statusText.text = status.mind.ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.AGI:
                    statusText.text = status.agility.ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.COST:
                    statusText.text = "Lv." + _unitVO.job_level.ToString();
                    if(_unitVO.job_level == _unitVO.max_level){
                        statusText.color = new Color(252f/255f, 225f/255f, 78f/255f);
                    }
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.PHYSICS:
                    // Resistance values are divided by 10 before display: 125 appears as 12.5 and
                    // 100 as 10.
                    statusText.text = (status.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.PHYSICAL) / 10f).ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.FIRE:
                    statusText.text = (status.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.FIRE) / 10f).ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.WIND:
                    statusText.text = (status.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.WIND) / 10f).ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.WATER:
                    statusText.text = (status.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.WATER) / 10f).ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.LIGHT:
                    statusText.text = (status.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.LIGHT) / 10f).ToString();
                    break;
                case Scenes.Shared.UnitList.UnitSortBalloon.TYPE.DARK:
                    statusText.text = (status.GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.DARK) / 10f).ToString();
                    break;
                default:
                    // Sort types without a case clear the text.
                    statusText.text = string.Empty;
                    break;
            }
        }
    }
}
