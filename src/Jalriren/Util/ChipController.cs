/*
 * Character chip built on AnimController that names its clips and user-data keys and adds an alpha
 * fade. Create instantiates a prefab, attaches a new controller and parks the chip far above. The
 * first Update that finds the animation root plays the default clip, moves the chip back to its
 * parent's origin and starts any pending fade-in. Later frames step the fade until alpha reaches 0
 * or 1.
 */
using UnityEngine;

namespace Jalriren.Util
{
    public class ChipController : AnimController
    {
        public const string AnimAttack = "attack";
        public const string AnimDamage = "damage";
        public const string AnimDown = "down";
        public const string AnimMagic = "magic";
        public const string AnimWait = "wait";
        public const string AnimWin = "win";

        public const string AnimWalk = "walk";
        public const string AnimBath = "bath";
        public const string AnimDance_1 = "dance_1";
        public const string AnimDance_2 = "dance_2";
        public const string AnimMove = "move";
        public const string AnimSit = "sit";
        public const string AnimSleep = "sleep";
        public const string AnimWaitNormal_1 = "wait_normal_1";
        public const string AnimWaitNormal_2 = "wait_normal_2";
        public const string AnimWaitNormal_3 = "wait_normal_3";

		public const string USER_DATA_EFFECT = "effect";
		public const string USER_DATA_ATTACK_SE = "attack_se";
		public const string USER_DATA_MAGIC_SE = "magic_se";
    
        public string defaultAnimName { get; set; }
        /// <summary>
        /// NONE is 1, so the field's default of 0 names no member; UpdateAlpha treats that value
        /// the same as NONE.
        /// </summary>
        public enum  CHIP_ALPHA_ANIM
        {
            NONE = 1,
            IN,
            OUT,
        }

        /// <summary>
        /// Alpha change per second. StartFadeIn and StartFadeOut replace it with 5 by default, or
        /// with 1/sec.
        /// </summary>
        private float _alphaValueVerSec = 3;

        private CHIP_ALPHA_ANIM _chipAlphaAnim;
        public CHIP_ALPHA_ANIM chipAlphaAnim
        {
            set {  _chipAlphaAnim = value; }
        }

        protected override void Update()
        {
            if (ScriptRoot == null)
            {
                Initialize();

                // Plays the default clip, looping. It must be set through Create or
                // Initialize(unitVO) before this first ready frame, because later changes are not
                // played here.
                Play(defaultAnimName);
                
                // チップを奥に持って行く
                // GetRectTransform()がエクステンション関数のため、
                // bool判定でやらなければ、エラーが発生する。
                if (transform.GetRectTransform() != null)
                {
                    transform.GetRectTransform().anchoredPosition = Vector2.zero;
                }
                else
                {
                    transform.localPosition = Vector3.zero;
                }

                // A fade that was asked for before this frame, by Create or StartSpawnAnimation,
                // begins here at the default rate.
                if (_chipAlphaAnim == CHIP_ALPHA_ANIM.IN)
                {
                    StartFadeIn();
                }
            }
            else
            {
                UpdateAlpha();
            }
        }

        public static ChipController Create(GameObject prefab, Transform parent, float scale, bool alphaFade = false, string defaultAnimName = AnimWait)
        {
            // Instantiated with worldPositionStays false, so the prefab keeps its local layout
            // under the parent.
            var target = GameObject.Instantiate(prefab, parent, false);
            var controller = target.AddComponent<ChipController>();
            controller.SetScale(scale);
            controller.defaultAnimName = defaultAnimName;
            // チップを配置すると画面上部に一瞬表示されてしまうので、
            // 画面の上部まで飛ばす。
            if (target.GetRectTransform() != null)
            {
                target.GetRectTransform().anchoredPosition = Vector2.up * 100000;
            }
            else
            {
                target.transform.localPosition = Vector3.up * 100000;
            }

            if (alphaFade)
            {
                controller.chipAlphaAnim = CHIP_ALPHA_ANIM.IN;
            }
            return controller;
        }

        /// <summary>
        /// Readies a chip that came with its own controller (not made by Create) to show a unit: it
        /// plays the wait animation from its first ready frame. The chip takes nothing else from
        /// the unit.
        /// </summary>
        public void Initialize(Jalriren.VO.UnitVO unitVO)
        {
            defaultAnimName = AnimWait;
        }

        /// <summary>
        /// The chip appears by fading in: at once if it is ready, else from its first ready frame.
        /// </summary>
        public void StartSpawnAnimation()
        {
            if (IsReady())
            {
                StartFadeIn();
            }
            else
            {
                chipAlphaAnim = CHIP_ALPHA_ANIM.IN;
            }
        }

        /// <summary>
        /// Each frame moves alpha by rate times deltaTime and clamps it at the end. For example,
        /// rate 5 at 60 fps adds about 0.083 per frame, so a fade-in takes about 12 frames (0.2 s)
        /// before the state returns to NONE.
        /// </summary>
        private void UpdateAlpha()
        {
            var verSec = _alphaValueVerSec * Time.deltaTime;
            switch (_chipAlphaAnim)
            {
                case CHIP_ALPHA_ANIM.IN:
                if (color.a + verSec >= 1f)
                {
                    color = new Color(color.r, color.g, color.b, 1f);
                    _chipAlphaAnim = CHIP_ALPHA_ANIM.NONE;
                }
                else
                {
                    color = new Color(color.r, color.g, color.b, color.a + verSec);
                }
                break;
                case CHIP_ALPHA_ANIM.OUT:
                if (color.a - verSec <= 0f)
                {
                    color = new Color(color.r, color.g, color.b, 0f);
                    _chipAlphaAnim = CHIP_ALPHA_ANIM.NONE;
                }
                else
                {
                    color = new Color(color.r, color.g, color.b, color.a - verSec);
                }
                break;
            }


        }

        public void StartFadeIn(float sec = -1f)
        {
            // Alpha drops to 0 first, so the fade always starts from fully hidden; RGB is kept.
            color = new Color(color.r, color.g, color.b, 0f);

            if (sec < 0)
            {
                _alphaValueVerSec = 5f;
            }
            else
            {
                // For example, sec 0.5 gives a rate of 2, a half-second fade. Sec 0 gives
                // infinity, so the next update goes straight to full alpha.
                _alphaValueVerSec = 1f / sec;
            }

            _chipAlphaAnim = CHIP_ALPHA_ANIM.IN;
        }

        public void StartFadeOut(float sec = -1f)
        {
            // Starts from fully opaque whatever the current alpha is.
            color = new Color(color.r, color.g, color.b, 1f);

            if (sec < 0)
            {
                _alphaValueVerSec = 5f;
            }
            else
            {
                _alphaValueVerSec = 1f / sec;
            }

            _chipAlphaAnim = CHIP_ALPHA_ANIM.OUT;
        }

        private void OnDestroy()
        {
            // Only the first MeshRenderer found below the chip has its materials destroyed, each
            // at once through DestroyImmediate.
            var mr = GetComponentInChildren<MeshRenderer>();
            if (mr != null && mr.materials != null)
            {
                foreach (var material in mr.materials)
                {
                    DestroyImmediate(material);
                }
            }
        }

    }
}
