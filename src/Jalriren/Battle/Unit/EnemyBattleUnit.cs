/*
 * Controls one enemy unit in battle. Initialize loads the chip, attaches a ColorEffect and an
 * optional barrier effect. SyncUnit copies server unit state into EnemyUnitVO and revives the unit
 * when its HP returns from zero. The position getter picks a screen slot from the unit's size and
 * pos, and for bosses it also changes sorting order. DeadFadeOut plays one of three defeat
 * sequences. Each sequence ends in a ColorEffect fade-out, which hides the unit and then calls the
 * caller's callback.
 */
using System;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Scenes.ExpeditionMenu.Battle;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using Jalriren.Util;

namespace Jalriren.Battle.Unit
{
    // 敵ユニットの制御を行うクラス
    public class EnemyBattleUnit : BattleUnitBase
    {

        #region プロパティ
        /// <summary>
        /// エネミーユニットVO
        /// </summary>
        public EnemyUnitVO enemyUnitVO { get; private set; }
        #endregion

        public GameObject shaked;

        #region 非/public メンバ変数
        /// <summary>
        /// Indexed by enemyUnitVO.pos. Index 0 is never chosen, because the getter requires pos
        /// &gt; 0.
        /// </summary>
        public static readonly PosAndScaleSet[] PosAndScales = {
            new PosAndScaleSet(Vector3.zero, 1f),
            new PosAndScaleSet(new Vector3(-5.2f, 4, 0.1f), 1f),
            new PosAndScaleSet(new Vector3(-5.4f, 0.4f, -0.1f), 1f),
            new PosAndScaleSet(new Vector3(-8.9f, 3.5f, 0), 1f),
            new PosAndScaleSet(new Vector3(-9.2f, -0.1f, 0), 1f),
        };

        //ドロップアイテム
        [HideInInspector]
        public int dropItemNum = 0;

        [HideInInspector]
        public int dropMoneyNum = 0;
        #endregion

        private static BattleUnitBase.PosAndScaleSet LEnemyPos_Center = new BattleUnitBase.PosAndScaleSet( new Vector3(-7f, 1f, 0f), 1f );
        private static BattleUnitBase.PosAndScaleSet LEnemyPos_1 = new BattleUnitBase.PosAndScaleSet( new Vector3(-4.9f, 3f, 0.1f), 1f );
        private static BattleUnitBase.PosAndScaleSet LEnemyPos_2 = new BattleUnitBase.PosAndScaleSet( new Vector3(-8f,   0f,   0f), 1f );

        /// <summary>
        /// For a normal unit, pos 3 gives (-8.9, 3.5, 0). A pos outside 1..4 keeps the previously
        /// stored _posAndScale. For a size "l" boss, the layout depends on its group: a lone boss
        /// goes to the centre, pos 1 gets sort priority 30, and any other pos gets 50. Reading this
        /// getter therefore also changes the chip's sorting group.
        /// </summary>
        public override PosAndScaleSet posAndScale
        {
            get
            {
                if (this.enemyUnitVO.size != "l")
                {
                    if (enemyUnitVO.pos > 0 && PosAndScales.Length > enemyUnitVO.pos)
                    {
                        this._posAndScale = PosAndScales[enemyUnitVO.pos];
                    }
                }
                else    // ボス用のポジション振り分け
                {

                    // The dictionary indexer throws KeyNotFoundException if the group code is
                    // absent.
                    var groupData = MasterVO.Instance.EnemyGroupMasterDic[this.enemyUnitVO.enemy_group_code];
                    if( groupData.enemy_unit_codes.Count == 1 )
                    {
                        this._posAndScale = LEnemyPos_Center;
                    }
                    else if( this.enemyUnitVO.pos == 1 )
                    {
                        this._posAndScale = LEnemyPos_1;
                        this.sortPriority = 30;
                        this._chipController.SetSortingGroup("Default", sortPriority);
                    }
                    else
                    {
                        this._posAndScale = LEnemyPos_2;
                        this.sortPriority = 50;
                        this._chipController.SetSortingGroup("Default", sortPriority);
                    }
                    
                }
                return _posAndScale;
            }
        }
        /// <summary>
        /// A latch so that BreakAbilityBarrier runs only once. No code in this class resets it.
        /// </summary>
        private bool _barrierBreaked = false;
        private RectTransform _barrierEffectRT = null;
        private BattleUnitInfo _info = null;
        public BattleUnitInfo info
        {
            get
            {
                // Created lazily on first access, so this getter never returns null.
                if (_info == null)
                {
                    _info = new BattleUnitInfo(this);
                }
                return _info;
            }
        }

        #region オーバーライド
        public void Initialize(EnemyUnitVO a_enemyUnitVO)
        {
            this.enemyUnitVO = a_enemyUnitVO;
            this.unitVOBase = a_enemyUnitVO;
            GameObject chip = BattleAssets.Instance.GetAsset<GameObject>(a_enemyUnitVO.chip_path);
            // ColorEffect is initialised after this call, so it receives the chip controller as it
            // stands after InitializeUnitChip.
            this.InitializeUnitChip(chip, SORTINGPRIORITY.NONE);

            this._colorEffect = this.shaked.AddComponent<ColorEffect>();
            this._colorEffect.Init(this._chipController);

            // A pos of -1 marks a unit that starts out dead.
            if (a_enemyUnitVO.pos == -1)
            {
                this.SetMode(BattleUnitBase.MODE.BATTLE_DEAD_END);
            }

            if (a_enemyUnitVO.hasBarrier)
            {
                var prefab = EffectPrefabAsset.Instance.GetBarrierPrefab(a_enemyUnitVO.master.attribute_barrier_kind);

                if (prefab != null)
                {
                    this._barrierEffectRT = GameObject.Instantiate(prefab).transform as RectTransform;
                    // Passing false keeps the prefab's local layout relative to the unit instead
                    // of preserving its world position.
                    this._barrierEffectRT.SetParent(this.transform, false);
                }
            }
        }

        // アップデート
        protected override void Update()
        {
            base.Update();
            if(enemyUnitVO != null && enemyUnitVO.hasBarrier)
            {
                UpdateBarrierInfo();
            }
        }

        void UpdateBarrierInfo()
        {
            // Only a strictly negative barrier HP counts as broken; 0 does not trigger it.
            if (enemyUnitVO != null && !_barrierBreaked && enemyUnitVO.real_barrier_hp < 0)
            {
                BreakAbilityBarrier();
                _barrierBreaked = true;
            }
        }

        public override void Reraise(int real_hp)
        {
            base.Reraise(real_hp);
            // The unit is shown again only if it holds a slot (pos > 0).
            this.SetObjectActive(enemyUnitVO.pos > 0);
            this.enemyUnitVO.real_hp = real_hp;
        }

        /// <summary>
        /// Toggles both the root and the shaked child, and the matching upper info panel and buff
        /// cursor. The wait animation is restarted in both cases.
        /// </summary>
        public void SetObjectActive(bool active)
        {
            this.gameObject.SetActive(active);
            this.shaked.SetActive(active);
            if (active)
            {
                this.uiManager.upperUnitInfoManager.Show(this);
            }
            else
            {
                this.uiManager.upperUnitInfoManager.Hide(this);
            }
            this.uiManager.buffEffectManager.SetCursorActive(this, active);

            this._chipController.Play("wait", true, null, false, 1f);
        }

        /// <summary>
        /// Unlike SetObjectActive, this hides only the shaked child and leaves the root object and
        /// UI panels as they are.
        /// </summary>
        public void HideForMutate()
        {
            this.shaked.SetActive(false);
            SetMode(MODE.BATTLE_DEAD_END);
        }

        public override void SyncUnit(Battle.BattleInfo.Unit a_unit)
        {
            // When ValiantSyncUnit returns true for this update's timestamp, the whole sync is
            // skipped, including base.SyncUnit.
            if (ValiantSyncUnit(a_unit.unixTime)) return;

            var a = a_unit.real_hp;
            // A pos of 0 in the update means "unchanged".
            if (a_unit.pos != 0)
            {
                enemyUnitVO.pos = a_unit.pos;
            }
            // This is checked against the old battle_real_hp before it is overwritten, so a unit
            // is revived only when going from 0 to positive HP.
            if (enemyUnitVO.battle_real_hp == 0 && a > 0)
            {
                Utils.Log($"リレイズ処理 enemyUnitVO.battle_real_hp = {enemyUnitVO.battle_real_hp} a_unit.real_hp = {a}", Utils.LogLevel.INFO);
                Reraise(a);
            }
            enemyUnitVO.battle_real_hp = a;
            enemyUnitVO.real_barrier_hp = a_unit.real_barrier_hp;
            enemyUnitVO.max_barrier_hp = a_unit.max_barrier_hp;
            // Display HP is only raised here, never lowered. With real_hp 50, an update of 80 sets
            // it to 80, but an update of 30 leaves it at 50 until SyncRealHpWithBattleRealHp runs.
            if (enemyUnitVO.real_hp < enemyUnitVO.battle_real_hp)
            {
                enemyUnitVO.real_hp = enemyUnitVO.battle_real_hp;
            }
            enemyUnitVO.max_hp = a_unit.max_hp;
            enemyUnitVO.real_mp = a_unit.real_mp;
            enemyUnitVO.max_mp = a_unit.max_mp;
            enemyUnitVO.break_hp = a_unit.break_hp;
            enemyUnitVO.max_break_hp = a_unit.max_break_hp;
            // A hate_unit_id of 0 in the update keeps the current target.
            if (a_unit.hate_unit_id != 0)
            {
                enemyUnitVO.hate_unit_id = a_unit.hate_unit_id;
            }

            // Runs last, so the base class sees the already updated VO.
            base.SyncUnit(a_unit);
        }

        public override void BuffNotify(Battle.BattleInfo.Buff a_info)
        {
            base.BuffNotify(a_info);
            // The info getter never returns null, so only the delegate check matters here.
            if (info != null && info.OnBuffNotify != null)
            {
                info.OnBuffNotify(a_info);
            }
        }


        /// <summary>
        /// Left empty, so the base buff check does not run for enemies.
        /// </summary>
        public override void BuffCheck()
        {
        }

        #endregion

        public void SetInitPosition()
        {
            // Reading posAndScale may also reset the sorting group for bosses.
            transform.localPosition = posAndScale.pos;

            this._chipController.Play("wait", true, null, false, 1f);
            Utils.NextFrameCall( ()=>{
                this.uiManager.upperUnitInfoManager.SyncUnitInfoPosAndScale(this);
            } );
        }

        protected override void StartStone()
        {
            this.SetMode(MODE.LOOP);
            // Stone overrides any prepared stance. StopStone does nothing, so the loop mode stays
            // until another mode is set.
            this.PreventStance(null);
        }

        protected override void StopStone()
        {
        }

        public void BreakAbilityBarrier()
        {
            if (_barrierEffectRT != null)
            {
                GameObject.Destroy(_barrierEffectRT.gameObject);
            }
        }

        protected override void DeadFadeOut(Action callback)
        {
            UnityEngine.Debug.Log("[EnemyBattleUnit.DeadFadeOut]" + this.unitVOBase.name);
            base.DeadFadeOut(callback);
            // Shared ending for every branch below: fade out, then hide the unit and its UI, then
            // run the caller's callback.
            Action fadeoutAction = () =>
            {
                this._colorEffect.StartFadeOut(
                    () => 
                    {
                        this.SetObjectActive(false);
                        if( callback != null)
                        {
                            callback();
                        }
                    }
                );
            };

            StopStone();
            // This unit code does not die with an effect. It shows a skill word, waits 1 s, slides
            // 3 units to the left over 0.2 s, and then fades.
            if( this.enemyUnitVO.master.code == "1106" )
            {
                this.uiManager.upperUnitInfoManager.ShowSkillWord("撤退",false,this);
                Utils.DelayCall(1f,
                    ()=>
                    {
                        this.transform.positionTo(0.2f, Vector3.left * 3f, GoEaseType.Linear, true);
                        fadeoutAction();
                    });
            }
            else if (enemyUnitVO.size == "l")
            {
                SoundManager.Instance.PlaySE(BattleSEAsset.Instance.bossDead);
                var effect = GameObject.Instantiate(EffectPrefabAsset.Instance.bossDefeatEffect, transform.parent);
                effect.transform.position = transform.position;
                // The delays are divided by timeScale. At timeScale 2, the effect is removed after
                // 1.5 s and the fade starts after 1 s.
                Utils.DelayCall(3f / Time.timeScale, () => {
                    GameObject.Destroy(effect.gameObject);
                });
                Utils.DelayCall(2f / Time.timeScale, () => {
                    fadeoutAction();
                });   // 演出終わりにフェードアウト
            }
            else
            {
                SoundManager.Instance.PlaySE(BattleSEAsset.Instance.enemyDead);
                var effect = GameObject.Instantiate(EffectPrefabAsset.Instance.defeatEffect, transform.parent);
                effect.transform.position = transform.position;
                Utils.DelayCall(0.5f, () => {
                    GameObject.Destroy(effect.gameObject);
                });
                // A normal enemy starts fading at once; its effect is removed after 0.5 s,
                // independently of the fade.
                fadeoutAction();
            }

            // Cleared immediately, before the fade and the callback finish.
            enemyUnitVO.targeted = false;
        }

        protected override void SyncRealHpWithBattleRealHp()
        {
            this.enemyUnitVO.real_hp = this.enemyUnitVO.battle_real_hp;
        }

        public override void Ability()
        {
            base.Ability();
            // The SE is looked up by the unit's replaced_graphic plus "_attack" (the same key
            // Attack uses). If the asset is missing, nothing is played.
            var se = BattleAssets.Instance.GetAsset<GameObject>(
                AssetBundlePaths.se_path + "se_chip_" + enemyUnitVO.master.replaced_graphic + "_attack");
            if (se != null)
            {
                SoundManager.Instance.PlaySE(se.GetComponent<SEData>());
            }
        }

        protected override void Attack()
        {
            base.Attack();
            var se = BattleAssets.Instance.GetAsset<GameObject>(
                AssetBundlePaths.se_path + "se_chip_" + enemyUnitVO.master.replaced_graphic + "_attack");
            if (se != null)
            {
                SoundManager.Instance.PlaySE(se.GetComponent<SEData>());
            }
        }

        /// <summary>
        /// Unlike Ability and Attack, a missing unit-specific magic SE falls back to the shared
        /// enemy magic sound.
        /// </summary>
        public override void Magic()
        {
            base.Magic();
            var se = BattleAssets.Instance.GetAsset<GameObject>(
                AssetBundlePaths.se_path + "se_chip_" + enemyUnitVO.master.replaced_graphic + "_magic");
            if (se != null)
            {
                SoundManager.Instance.PlaySE(se.GetComponent<SEData>());
            }
            else
            {
                SEData data = BattleSEAsset.Instance.enemyMagic;
                SoundManager.Instance.PlaySE(data);
            }
        }

        public override void PrepareStance(BattleInfo.StancePrepareInfo a_info)
        {
            // Both the current and max break HP start at the prepared value, so the gauge begins
            // full. A value of 0 means there is no gauge.
            this.enemyUnitVO.max_break_hp = this.enemyUnitVO.break_hp = a_info.break_hp;
            if( a_info.break_hp != 0 )
            {
                this.uiManager.upperUnitInfoManager.ShowChargeBreakGauge(this);
            }
            base.PrepareStance(a_info);
        }

        public override void DeleteStanceEffect(bool isBreak = false)
        {
            // The gauge is hidden only if PrepareStance could have shown it, meaning max_break_hp
            // is non-zero. Both values are then zeroed, so a second call skips the hide.
            if (this.enemyUnitVO.max_break_hp != 0)
            {
                this.uiManager.upperUnitInfoManager.HideChargeBreakGauge(this,isBreak);
            }
            this.enemyUnitVO.max_break_hp = this.enemyUnitVO.break_hp = 0;
            base.DeleteStanceEffect(isBreak);
        }
    }
}
