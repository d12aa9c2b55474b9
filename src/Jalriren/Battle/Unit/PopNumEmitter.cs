/*
 * Shows floating battle numbers and attack-flag labels over a unit. Damage lists go through a
 * coroutine that clones _popNumPrefab once per value, placing the clones at staggered offsets 0.2
 * s apart. Recovery, MP and poison values each spawn a single clone at once. Double, counter and
 * chase flags each add a SpecialAttackEffect child before the numbers, and a critical sound plays
 * once per call. The indicator objects _resistText, _mpPuls and _mpMinus are switched on only
 * while one number is being created, then switched off again.
 */
using Jalriren.Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using System;

namespace Jalriren.Battle.Unit
{
    public class PopNumEmitter : MonoBehaviour
    {
        #region var
        /// <summary>
        /// Template cloned once per displayed number; Dispose skips a child whose name equals this
        /// prefab's name exactly, while Instantiate clones carry a "(Clone)" suffix and are
        /// processed.
        /// </summary>
        [SerializeField]
        private GameObject _popNumPrefab;
        /// <summary>
        /// Resist indicator active only while one damage number is created, with the sprite of its
        /// AttributeIcon child rebuilt from the attribute texture.
        /// </summary>
        [SerializeField]
        private GameObject _resistText;
        /// <summary>
        /// _mpPuls and _mpMinus are each active only around the CreateRecoverMpNum or
        /// CreateDamageMpNum call and are switched off before the number animates.
        /// </summary>
        [SerializeField]
        private GameObject _mpPuls;
        [SerializeField]
        private GameObject _mpMinus;
        #endregion

        #region method

        /// <summary>
        /// アクションのダメージ結果をまとめて表示
        /// </summary>
        public void SetDamageNums(ActionResultVO a_actionResultVO, BattleUnitBase.PosAndScaleSet posAndScale, bool a_self)
        {
            // 表示リスト作成
            var hpValueList = new List<int>(a_actionResultVO.hp_value);
            // The barrier numbers follow the HP numbers in one coroutine, so the labels appear once
            // and the two sets of numbers animate one after the other.
            var barrierList = a_actionResultVO.barrier_hp_value;
            // A null barrier list leaves only the HP values; e.g. HP [120, 80] with barrier [30]
            // becomes [120, 80, 30], shown in that order.
            if (barrierList != null)
            {
                hpValueList.AddRange(barrierList);
            }
            // Combo is always false here, so action results use the normal animation;
            // resist_attributes is a single attribute id, and -1 means no resist label.
            PopDamage(hpValueList, posAndScale, a_self, a_actionResultVO.critical, a_actionResultVO.double_flag, a_actionResultVO.counter_flag, a_actionResultVO.cover_flg, false, a_actionResultVO.miss, a_actionResultVO.resist_attributes);

            // The sound plays once per action however many numbers are queued, and also when the
            // result is a miss.
            if (a_actionResultVO.critical
                || a_actionResultVO.counter_flag
                || a_actionResultVO.double_flag
                || a_actionResultVO.cover_flg)
            {
                SoundManager.Instance.PlaySE(BattleSEAsset.Instance.critical);
            }
        }

        /// <summary>
        /// ダメージ数表示
        /// </summary>
        public void SetDamageNum(int a_value, BattleUnitBase.PosAndScaleSet posAndScale, bool a_self = false, bool a_critical = false, bool a_double = false, bool a_couter = false, bool a_cover = false, bool a_dot = false, bool a_combo = false, bool a_miss = false)
        {
            // Poison (dot) values skip the coroutine: they are shown at once with no offset, no
            // flag effects and no miss or combo handling.
            if (a_dot)
            {
                PopPoison(a_value, posAndScale);
            }
            else
            {
                var hpValueList = new List<int>();
                hpValueList.Add(a_value);
                PopDamage(hpValueList, posAndScale, a_self, a_critical, a_double, a_couter, a_cover, a_combo, a_miss);
            }

            if (a_critical || a_double || a_couter || a_cover)
            {
                SoundManager.Instance.PlaySE(BattleSEAsset.Instance.critical);
            }
        }

        /// <summary>
        /// ダメージ数を複数表示
        /// </summary>
        private void PopDamage(List<int> damages, BattleUnitBase.PosAndScaleSet posAndScale, bool a_self, bool a_critical, bool a_double, bool a_counter, bool a_chase, bool a_combo, bool a_miss, int resist_attrbute = -1)
        {
            // The coroutine runs on this MonoBehaviour, so it stops if this object is deactivated
            // or destroyed mid-sequence, and later numbers are then never shown.
            StartCoroutine(PopDamageOperation(damages, posAndScale, a_self, a_critical, a_double, a_counter, a_chase, a_combo, a_miss, resist_attrbute));
        }
        private IEnumerator PopDamageOperation(List<int> damages, BattleUnitBase.PosAndScaleSet posAndScale, bool a_self, bool a_critical, bool a_double, bool a_counter, bool a_chase, bool a_combo, bool a_miss, int resist_attrbute = -1)
        {
            // Effects are spawned once before the first number, not once per value; several flags
            // can be set together, and their labels use different offsets.
            if (a_double)
            {
                CreateDoubleAttackEffect(posAndScale);
            }

            if (a_counter)
            {
                CreateCounterAttackAttackEffect(posAndScale);
            }

            if (a_chase)
            {
                CreateChaseAttackEffect(posAndScale);
            }

            for (int i = 0; i < damages.Count; i++)
            {
                // A miss hides only zero entries, so [0, 15] shows just 15, but 15 keeps the
                // offset slot of index 1.
                if (a_miss && damages[i] == 0)
                {
                    continue;
                }
                // The label is set up again for every value, barrier values included, and a new
                // Sprite is built each time from the current sprite's rect with a centred pivot.
                if (resist_attrbute != -1)
                {
                    _resistText.SetActive(true);
                    var renderer = GameObjectExtensions.FindDeep(_resistText, "AttributeIcon").GetComponent<SpriteRenderer>();
                    renderer.sprite = Sprite.Create(Scenes.Shared.Icon.AttrIcon.GetAttributeTexture(resist_attrbute), renderer.sprite.rect, new Vector2(0.5f, 0.5f));
                }

                var popNum = Instantiate(_popNumPrefab, transform).GetComponent<PopNum>();
                popNum.gameObject.SetActive(true);

                var damage = Math.Abs(damages[i]); // 0 ~ int.Max
                if (a_critical)
                {
                    popNum.CreateCriticalDamageNum(damage);
                }
                else
                {
                    popNum.CreateNum(damage, a_self);
                }

                // Odd indices shift one unit left and each index rises one unit, wrapping every
                // six: i=1 gives (-1,1), i=5 gives (-1,5), and i=6 returns to (0,0) over the first
                // number.
                var offsetX = i % 2 != 0 ? -1f : 0f;
                var offsetY = 1f * (i % 6);
                var pos = posAndScale.pos + new Vector3(offsetX, offsetY);

                if (a_combo)
                {
                    popNum.PlayComboAnimation(pos, posAndScale.scale);
                }
                else
                {
                    popNum.PlayNormalAnimation(pos, posAndScale.scale);
                }

                // Switched off right after the number starts animating, so the label never carries
                // over to the next value or the next call.
                _resistText.SetActive(false);

                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// 2回攻撃エフェクトを生成
        /// </summary>
        private void CreateDoubleAttackEffect(BattleUnitBase.PosAndScaleSet posAndScale)
        {
            // Each effect creator throws when the BattleNumAsset singleton is null; inside the
            // coroutine this ends the sequence before any number appears.
            var asset = BattleNumAsset.Instance;
            if (asset == null)
            {
                throw new Exception("[PopNumEmitter.CreateDoubleAttackEffect] _asset == null");
            }

            var obj = new GameObject("DoubleAttackEffect");
            var specialAttackEffect = obj.AddComponent<SpecialAttackEffect>();
            // The offset places the label inside the effect object, which sits at posAndScale.pos:
            // double goes up-left, counter left and chase down-left, so simultaneous labels sit
            // apart.
            specialAttackEffect.Init(asset.doubleAttack, new Vector3(-0.5f, 0.5f, 0f), 1f);

            obj.transform.SetParent(transform, false);
            obj.transform.localPosition = posAndScale.pos;
            obj.transform.localScale = posAndScale.scale * Vector3.one;
        }

        /// <summary>
        /// 反撃エフェクト生成
        /// </summary>
        private void CreateCounterAttackAttackEffect(BattleUnitBase.PosAndScaleSet posAndScale)
        {
            var asset = BattleNumAsset.Instance;
            if (asset == null)
            {
                throw new Exception("[PopNumEmitter.CreateCounterAttackAttackEffect] _asset == null");
            }

            var obj = new GameObject("CounterAttackEffect");
            var specialAttackEffect = obj.AddComponent<SpecialAttackEffect>();
            specialAttackEffect.Init(asset.counterAttack, new Vector3(-1, 0), 1f);

            obj.transform.SetParent(transform, false);
            obj.transform.localPosition = posAndScale.pos;
            obj.transform.localScale = posAndScale.scale * Vector3.one;
        }

        /// <summary>
        /// 追尾反撃エフェクト生成
        /// </summary>
        private void CreateChaseAttackEffect(BattleUnitBase.PosAndScaleSet posAndScale)
        {
            var asset = BattleNumAsset.Instance;
            if (asset == null)
            {
                throw new Exception("[PopNumEmitter.CreateChaseAttackEffect] _asset == null");
            }

            var obj = new GameObject("ChaseAttackEffect");
            var specialAttackEffect = obj.AddComponent<SpecialAttackEffect>();
            specialAttackEffect.Init(asset.chaseAttack, new Vector3(-0.5f, -0.5f), 1f);

            obj.transform.SetParent(transform, false);
            obj.transform.localPosition = posAndScale.pos;
            obj.transform.localScale = posAndScale.scale * Vector3.one;
        }

        /// <summary>
        /// Miss表示
        /// </summary>
        public void CreateMissAttackAttackEffect(BattleUnitBase.PosAndScaleSet posAndScale)
        {
            var asset = BattleNumAsset.Instance;
            if (asset == null)
            {
                throw new Exception("[PopNumEmitter.CreateMissAttackAttackEffect] _asset == null");
            }

            var obj = new GameObject("MissAttackEffect");
            var specialAttackEffect = obj.AddComponent<SpecialAttackEffect>();
            // Miss uses its own rising animation with no offset; this public method is separate
            // from the a_miss flag handled in PopDamageOperation.
            specialAttackEffect.InitAsMiss(asset.missAttack, Vector3.zero);

            obj.transform.SetParent(transform, false);
            obj.transform.localPosition = posAndScale.pos;
            obj.transform.localScale = posAndScale.scale * Vector3.one;
        }

        /// <summary>
        /// 回復数を表示
        /// </summary>
        /// <param name="a_value"></param>
        public void PopRecoveryHP(int a_value, BattleUnitBase.PosAndScaleSet posAndScale)
        {
            // Throws before any number is created when the asset singleton is null.
            var asset = BattleNumAsset.Instance;
            if (asset == null)
            {
                throw new Exception("[PopNumEmitter.PopRecoveryHP] _asset == null");
            }

            var popNum = Instantiate(_popNumPrefab, transform).GetComponent<PopNum>();
            popNum.gameObject.SetActive(true);
            // Recovery values are passed as given, without the Math.Abs applied on the MP damage
            // and poison paths.
            popNum.CreateRecoerHpNum(a_value);
            popNum.transform.SetParent(this.transform, false);
            popNum.PlayNormalAnimation(posAndScale.pos, posAndScale.scale);
        }

        public void PopRecoveryMP(int a_value, BattleUnitBase.PosAndScaleSet posAndScale)
        {
            var asset = BattleNumAsset.Instance;
            if (asset == null)
            {
                throw new Exception("[PopNumEmitter.PopRecoveryMP] _asset == null");
            }

            _mpPuls.SetActive(true);

            var popNum = Instantiate(_popNumPrefab, transform).GetComponent<PopNum>();
            popNum.gameObject.SetActive(true);
            popNum.CreateRecoverMpNum(a_value);

            _mpPuls.SetActive(false);
            popNum.transform.SetParent(this.transform, false);
            popNum.PlayNormalAnimation(posAndScale.pos, posAndScale.scale);
        }

        /// <summary>
        /// ダメージ数を表示
        /// </summary>
        /// <param name="a_value"></param>
        /// <param name="posAndScale"></param>
        public void PopDamageMP(int a_value, BattleUnitBase.PosAndScaleSet posAndScale)
        {
            // The sign is dropped, so -30 and 30 both show 30, and _mpMinus marks the value as a
            // loss.
            a_value = Math.Abs(a_value);

            var asset = BattleNumAsset.Instance;
            if (asset == null)
            {
                throw new Exception("[PopNumEmitter.PopDamageMP] _asset == null");
            }

            // その他表示
            _mpMinus.SetActive(true);

            var popNum = Instantiate(_popNumPrefab, transform).GetComponent<PopNum>();
            popNum.gameObject.SetActive(true);
            popNum.CreateDamageMpNum(a_value);

            _mpMinus.SetActive(false);

            popNum.transform.SetParent(this.transform, false);
            popNum.PlayNormalAnimation(posAndScale.pos, posAndScale.scale);
        }

        /// <summary>
        /// 毒ダメージ数を表示
        /// </summary>
        /// <param name="a_value"></param>
        public void PopPoison(int a_value, BattleUnitBase.PosAndScaleSet posAndScale)
        {
            var asset = BattleNumAsset.Instance;
            if (asset == null)
            {
                throw new Exception("[PopNumEmitter.PopPoison] _asset == null");
            }

            var popNum = Instantiate(_popNumPrefab, transform).GetComponent<PopNum>();
            popNum.gameObject.SetActive(true);

            a_value = Math.Abs(a_value);
            popNum.CreatePoisonNum(a_value);

            popNum.transform.SetParent(transform, false);
            popNum.PlayNormalAnimation(posAndScale.pos, posAndScale.scale);
        }

        /// <summary>
        /// Only direct children are visited; SpecialAttackEffect objects have no PopNum, so they
        /// are skipped, and they destroy themselves when their tweens end.
        /// </summary>
        public void Dispose()
        {
            foreach (Transform obj in this.transform)
            {
                if (obj.gameObject.name == _popNumPrefab.name)
                {
                    continue;
                }
                PopNum pn = obj.GetComponent<PopNum>();
                if (pn != null)
                {
                    // PopNum's own Dispose runs first, then only the PopNum component is
                    // destroyed, leaving its GameObject under this transform.
                    pn.Dispose();
                    Destroy(pn);
                }
            }
        }
        #endregion
    }
}
