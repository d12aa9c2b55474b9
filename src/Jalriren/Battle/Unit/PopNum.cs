/*
 * Builds a floating number from digit prefabs, centres it, then animates it rising and fading
 * before it destroys itself. A Create method must run first to spawn the digits.
 * PlayNormalAnimation or PlayComboAnimation then runs one GoTweenFlow that moves and scales the
 * transform and tweens the Alpha reactive property. Every change to Alpha is pushed to the alpha
 * of each created digit sprite.
 */
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    public class PopNum : MonoBehaviour
    {
        private static float DEFAULT_SCALE = 2f;

        [SerializeField]
        private GameObject _popDigitPrefab;

        private GoTweenFlow _flow = null;
        private List<SpriteRenderer> _createdSprites = new List<SpriteRenderer>();
        
        /// <summary>
        /// Tweened through its Value property. Each new value is copied into the alpha of every
        /// created sprite.
        /// </summary>
        private ReactiveProperty<float> Alpha = new ReactiveProperty<float>(1);
        
        private void Awake()
        {
            // 数値が変化した時に呼ばれる関数を設定
            Alpha.Subscribe(alpha =>
            {
                // Only the alpha channel changes, so the per-type tint from PopDigit stays intact.
                _createdSprites.ForEach(a =>
                {
                    a.color = new Color(a.color.r, a.color.g, a.color.b, alpha);
                });
            });
        }

        public enum NumType
        {
            /// <summary>
            /// 何もない
            /// </summary>
            None = 0,
            /// <summary>
            /// 自の通常攻撃
            /// </summary>
            AllyNormal,
            /// <summary>
            /// 敵の通常攻撃
            /// </summary>
            EnemyNormal,
            /// <summary>
            /// HP回復
            /// </summary>
            RecoverHP,
            /// <summary>
            /// MP回復
            /// </summary>
            RecoverMP,
            /// <summary>
            /// MP減少
            /// </summary>
            DamageMP,
            /// <summary>
            /// 毒ダメージ
            /// </summary>
            Poison,
            /// <summary>
            /// クリティカル
            /// </summary>
            Critical,
        }

        /// <summary>
        /// 数字を生成する
        /// </summary>
        /// <param name="a_num">該当の数値</param>
        /// <param name="numType">NumType</param>
        private void CreateDigits(int a_num, NumType numType)
        {
            // 数字を文字列にして1字ずつ処理する
            string str = a_num.ToString();
            // The running width of the digits placed so far. It ends as the total width of the
            // number, which the centring pass uses.
            var offsetX = 0f;

            for (var i = 0; i < str.Length; i++)
            {
                // 数を生成・編集
                var instance = Instantiate(_popDigitPrefab, transform).GetComponent<PopDigit>();

                // 数字の生成
                var digit = int.Parse(str.Substring(i, 1));
                instance.gameObject.SetActive(true);
                instance.SetSprite(digit, numType);
                _createdSprites.Add(instance.spriteRenderer);

                // Each digit's centre sits half its width past the running offset. With widths of
                // 0.5, the number 123 places digits at 0.25, 0.75 and 1.25, and the total width
                // becomes 1.5.
                instance.transform.localPosition = Vector3.right * offsetX + Vector3.right * 0.5f * instance.spriteWidth;

                offsetX += instance.spriteWidth;
            }

            // 位置調整
            foreach (Transform tran in transform)
            {
                // 数字のプレハブはいじらない
                if (tran.gameObject.name == _popDigitPrefab.name)
                {
                    continue;
                }

                // Shifts every child left by half the total width to centre the number. In the 123
                // example, the shift of 0.75 moves the digits to -0.5, 0 and 0.5.
                tran.localPosition += Vector3.left * offsetX * 0.5f;
            }
        }

        /// <summary>
        /// 通常攻撃ダメージの数を生成する
        /// </summary>
        /// <param name="a_num">該当の数値</param>
        public void CreateNum(int a_num, bool a_self)
        {
            // The self flag selects between the ally and enemy colours for normal damage.
            if (a_self)
            {
                CreateDigits(a_num, NumType.AllyNormal);
            }
            else
            {
                CreateDigits(a_num, NumType.EnemyNormal);
            }
        }

        /// <summary>
        /// HP回復の数を生成する
        /// </summary>
        /// <param name="a_num">該当の数値</param>
        public void CreateRecoerHpNum(int a_num)
        {
            CreateDigits(a_num, NumType.RecoverHP);
        }

        /// <summary>
        /// MP回復の数を生成する
        /// </summary>
        /// <param name="a_num">該当の数値</param>
        public void CreateRecoverMpNum(int a_num)
        {
            CreateDigits(a_num, NumType.RecoverMP);
        }

        /// <summary>
        /// MP損失の数を生成する
        /// </summary>
        /// <param name="a_num">該当の数値</param>
        public void CreateDamageMpNum(int a_num)
        {
            CreateDigits(a_num, NumType.DamageMP);
        }

        /// <summary>
        /// 毒ダメージの数を生成する
        /// </summary>
        /// <param name="a_num">該当の数値</param>
        public void CreatePoisonNum(int a_num)
        {
            CreateDigits(a_num, NumType.Poison);
        }

        /// <summary>
        /// クリティカルダメージの数を生成する
        /// </summary>
        /// <param name="a_num">該当の数値</param>
        public void CreateCriticalDamageNum(int a_num)
        {
            CreateDigits(a_num, NumType.Critical);
        }

        /// <summary>
        /// 該当する数を単体攻撃用のアニメーション演出で表示する
        /// </summary>
        /// <param name="pos">位置</param>
        /// <param name="scale">大きさ</param>
        public void PlayNormalAnimation(Vector3 pos, float scale)
        {
            this.transform.localPosition = pos;
            // The final scale is the caller's scale times DEFAULT_SCALE (2), so a scale of 1 draws
            // at 2.
            this.transform.localScale = Vector3.one * scale * DEFAULT_SCALE;

            var moveTime = 1.0f;    // 移動時間

            DisposeTween();
            _flow = new GoTweenFlow();

            //位置変更
            GoTween tweenPos = this.transform.localPositionTo(moveTime, Vector3.up * 2, true);

            //透過
            var _alphaTime = 0.75f;
            // The fade lasts moveTime - _alphaTime = 0.25 s. It is inserted at 0.75 s, so it ends
            // at 1.0 s, together with the rise.
            GoTween tweenAlpha = new GoTween(this.Alpha, moveTime - _alphaTime, new GoTweenConfig()
                .floatProp("Value", 0, false)
                .setEaseType(GoEaseType.Linear));

            _flow.insert(0f, tweenPos);
            _flow.insert(_alphaTime, tweenAlpha);
            // When the flow ends, the object destroys itself, so each PopNum plays once.
            _flow.setOnCompleteHandler(tween =>
            {
                Destroy(this.gameObject);
                DisposeTween();
            });
            _flow.play();
        }

        /// <summary>
        /// 該当する数を全体攻撃用のアニメーション演出で表示する
        /// </summary>
        /// <param name="pos">位置</param>
        /// <param name="scale">大きさ</param>
        public void PlayComboAnimation(Vector3 pos, float scale)
        {
            this.transform.localPosition = pos;
            // Starts six times larger than its resting size. A scale of 1 starts at 12, then
            // shrinks to 3 in 0.25 s.
            this.transform.localScale = Vector3.one * scale * DEFAULT_SCALE * 6.0f;

            var moveTime = 1.5f;    // 移動時間

            DisposeTween();
            _flow = new GoTweenFlow();

            //大きさ変更
            var popUpTime = 1.0f;
            GoTween tweenScale = this.transform.scaleTo(0.25f, scale * DEFAULT_SCALE * 1.5f, GoEaseType.Linear);

            //透過
            GoTween tweenAlpha = new GoTween(this.Alpha, moveTime - popUpTime, new GoTweenConfig()
                .floatProp("Value", 0, false)
                .setEaseType(GoEaseType.Linear));

            //位置変更
            GoTween tweenPos = this.transform.localPositionTo(1.0f, Vector3.up * 2, true);

            // Timeline: shrink from 0 to 0.25 s, rise from 0.5 to 1.5 s, and fade over 1.5 - 1.0 =
            // 0.5 s from 1.0 to 1.5 s.
            _flow.insert(0f, tweenScale);
            _flow.insert(0.5f, tweenPos);
            _flow.insert(popUpTime, tweenAlpha);
            _flow.setOnCompleteHandler(tween =>
            {
                Destroy(this.gameObject);
                DisposeTween();
            });
            _flow.play();
        }

        /// <summary>
        /// Destroys any running flow before a new one is built, so two animations never drive the
        /// same transform.
        /// </summary>
        private void DisposeTween()
        {
            if (_flow != null)
            {
                _flow.destroy();
                _flow = null;
            }
        }

        /// <summary>
        /// Stops the flow, destroys the child digits, and disposes Alpha so it pushes no more
        /// updates. The sprite list is released as well.
        /// </summary>
        public void Dispose()
        {
            this.DisposeTween();
            this.transform.DestroyAllChild();

            if (this.Alpha != null)
            {
                this.Alpha.Dispose();
                this.Alpha = null;
            }

            if (this._createdSprites != null)
            {
                this._createdSprites.Clear();
                this._createdSprites = null;
            }
        }
    }
}
