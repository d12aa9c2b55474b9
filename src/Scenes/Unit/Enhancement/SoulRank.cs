/*
 * Draws a unit's soul rank: a label plus a row of gauge segments. The segments are cloned from a
 * prefab and textured according to the grade color of the enhancement level. SetData stores the
 * enhancement code and rebuilds both the label and the gauges. ShowEnhanceLevelUpOp compares a new
 * code with the stored one, plays the color-up effect when the grade color changes, then rebuilds
 * the gauges and flashes the newly filled segment. ShowEnhanceLevelUpOp yields Unity wait objects,
 * so it is meant to run as a coroutine.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Scenes.Shared.Icon;

namespace Scenes.Unit.Enhancement
{
    public class SoulRank : MonoBehaviour
    {
        [SerializeField] private Texture2D _whiteGaugeTex;
        [SerializeField] private Texture2D _bronzeGaugeTex;
        [SerializeField] private Texture2D _silverGaugeTex;
        [SerializeField] private Texture2D _goldGaugeTex;
        [SerializeField] private Texture2D _purpleGaugeTex;
        [SerializeField] private Texture2D _rainbowGaugeTex;
        [SerializeField] private SoulRankLabel soulRankLabel;
        [SerializeField] private Transform _gaugeParent;
        [SerializeField] private GameObject _gaugePrefab;
        [SerializeField] private RawImage _labelImage;
        [SerializeField] private GameObject _colorUpEffectGO;

        /// <summary>
        /// This is the code last passed to SetData. ShowEnhanceLevelUpOp compares against it to
        /// decide whether anything changed.
        /// </summary>
        private int _enhancementCode;

        public int enhancementCode { get { return _enhancementCode; } }

        public void SetData(int enhancementCode, bool blinkNextLevel = false)
        {
            _enhancementCode = enhancementCode;
            ClearGauge();
            soulRankLabel.SetByCode(enhancementCode);
            CreateSoulRankGauges(enhancementCode, blinkNextLevel);
        }

        /// <summary>
        /// ソウルランク表示作成
        /// </summary>
        private void CreateSoulRankGauges(int enhancementCode, bool blinkNextLevel)
        {
            ClearGauge();
            var level = EnhancementMasterVO.GetEnhanceLevel(enhancementCode);
            Texture2D gaugeTex = null;
            var soulGaugeColor = EnhancementGradeMasterVO.GetEnhanceColor(level);
            // A color with no matching case leaves gaugeTex null, so the filled segments get no
            // texture.
            switch (soulGaugeColor)
            {
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.WHITE:
                    gaugeTex = _whiteGaugeTex;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.BRONZE:
                    gaugeTex = _bronzeGaugeTex;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.SILVER:
                    gaugeTex = _silverGaugeTex;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.GOLD:
                    gaugeTex = _goldGaugeTex;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.LAPISLAZULI:
                    gaugeTex = _purpleGaugeTex;
                    break;
                case EnhancementGradeMasterVO.SOUL_GRADE_COLOR.RAINBOW:
                    gaugeTex = _rainbowGaugeTex;
                    break;
            }

            // The gauge count is 1-based. For example, with current 3 and max 5, segments 1 to 3
            // get the grade texture, segment 4 is the next one, and segment 5 keeps the prefab's
            // look.
            var currentSoulGauge = EnhancementGradeMasterVO.GetSoulGauge(level);
            var max = EnhancementGradeMasterVO.GetMaxSoulGauge(level);
            for(int i = 1; i <= max; i++)
            {
                var rawImage = Instantiate(_gaugePrefab, _gaugeParent).GetComponent<RawImage>();

                if(i <= currentSoulGauge)
                    rawImage.texture = gaugeTex;
                else if(i == currentSoulGauge + 1)
                {
                    // Only the next segment can blink, by activating the first child of the cloned
                    // prefab, and only when the caller asks for it.
                    if(blinkNextLevel)
                        rawImage.transform.GetChild(0).gameObject.SetActive(true);
                }

                // Every even segment is mirrored vertically. With max 4, segments 2 and 4 are
                // flipped and segments 1 and 3 are not.
                rawImage.transform.localScale = i % 2 == 0 ? new Vector3(1, -1, 1) : Vector3.one;
                rawImage.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// ソウルランクアップ演出
        /// </summary>
        public IEnumerator ShowEnhanceLevelUpOp(int newEnhancementCode)
        {
            // An unchanged code plays nothing and leaves the gauges as they are.
            if(newEnhancementCode == _enhancementCode)
                yield break;

            var newLevel = EnhancementMasterVO.GetEnhanceLevel(newEnhancementCode);
            var newColor = EnhancementGradeMasterVO.GetEnhanceColor(newLevel);

            var preLevel = EnhancementMasterVO.GetEnhanceLevel(_enhancementCode);
            var preColor = EnhancementGradeMasterVO.GetEnhanceColor(preLevel);
            // The gauge count of the new level picks which segment gets the flash after the
            // rebuild.
            var gaugeNum = EnhancementGradeMasterVO.GetSoulGauge(newLevel);

            if(preColor != newColor)// ランクに変動がある場合
            {
                // The color-up effect runs only when the grade color changes, and the wait lets it
                // play before the gauges are rebuilt.
                _colorUpEffectGO.Refresh();
                yield return new WaitForSeconds(0.6667f);
            }

            SetData(newEnhancementCode, false);
            // Destroy takes effect at the end of the frame. Waiting one frame means GetChild below
            // indexes the rebuilt segments rather than the old clones that are being removed.
            yield return null;

            var animator = _gaugeParent.GetChild(gaugeNum).FindDeep("Eff_Delta", true).GetComponent<Animator>();
            animator.gameObject.SetActive(true);
            animator.Play("SoulGaugeFlash");
            yield return new WaitForSeconds(1f);
            // The color-up effect is hidden after every run, even when it was not refreshed.
            _colorUpEffectGO.SetActive(false);

        }
        private void ClearGauge()
        {
            foreach(Transform chile in _gaugeParent)
            {
                // Unity names instantiated clones with a "(Clone)" suffix, so a child whose name
                // equals the prefab's name is not a clone and is kept. Every other child is
                // destroyed.
                if(chile.name == _gaugePrefab.name)
                    continue;

                Destroy(chile.gameObject);
            }
         
        }
    }
}
