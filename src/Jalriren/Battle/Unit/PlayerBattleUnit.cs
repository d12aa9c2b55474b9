/*
 * Drives one player-side unit on the battle field, pairing its chip with the UnitVO that holds its
 * HP, MP, ATB and ability data. Initialize loads the chip and a ColorEffect, and
 * SetInitPosAndScale then places the unit's parent transform on a formation slot picked from the
 * party order and slot index. SyncUnit copies server battle data into the VO, keeps the ATB timer
 * in step and notifies onSyncUnit listeners. Each frame Update refreshes the hate flag, ticks the
 * ATB timer and faces the chip left. The remaining methods play motions, sounds and tweens for
 * actions, entry, exit, stone, death and revival.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Battle.BattleInfo;
using Jalriren.Battle;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;

using Scenes.ExpeditionMenu.Battle;
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    public class PlayerBattleUnit : BattleUnitBase
    {
        /// <summary>
        /// Index of the unit's party in the formation. It stays -1 until SetInitPosAndScale stores
        /// the real value, and posAndScale uses it to choose a block of four slots.
        /// </summary>
        protected int _partyOrder = -1;

        [HideInInspector]
        public int party_index;
        [HideInInspector]
        public int party_unit_index;

        /// <summary>
        /// The unit vo.
        /// 
        /// Common [MasterDataVO + StatusVO + ResourceVO]
        /// </summary>
        protected UnitVO _unitVO;
        public UnitVO unitVO => _unitVO;

        /// <summary>
        /// Home position of the parent transform, set in SetInitPosAndScale. Jump and CancelJump
        /// tween relative to it, so those calls need that method to have run first.
        /// </summary>
        private Vector3 _basePosition;

        public BattleATB battleATB { get; protected set; }

        private PlayerBattleUnitInfo _info;
        /// <summary>
        /// Built lazily on first read. Destructor disposes it and sets it to null, so any later
        /// read builds a new instance.
        /// </summary>
        public PlayerBattleUnitInfo info
        {
            get
            {
                if (_info == null)
                {
                    _info = new PlayerBattleUnitInfo(this);
                }

                return _info;
            }
        }

        /// <summary>
        /// キャラクター情報が変化した際に呼ぶ
        /// </summary>
        public System.Action onSyncUnit { get; set; }

        #region Position & Scale & initialize

        /// <summary>
        /// Twelve slots, four per party, read at index partyOrder * 4 + party_unit_index. The first
        /// four are drawn at scale 1 and the other eight at 0.833333.
        /// </summary>
        public static readonly PosAndScaleSet[] PosAndScales = new PosAndScaleSet[]
        {
            new PosAndScaleSet(new Vector3(0.3f, -1.2f, 1.0f), 1.0f),
            new PosAndScaleSet(new Vector3(2.8f, -0.5f, 3.0f), 1.0f),
            new PosAndScaleSet(new Vector3(5.3f, -1.2f, 2.0f), 1.0f),
            new PosAndScaleSet(new Vector3(7.8f, -0.5f, 4.0f), 1.0f),

            new PosAndScaleSet(new Vector3(-1.5f, 2.8f, 8.0f), 0.833333f),
            new PosAndScaleSet(new Vector3(0.5f, 4.2f, 12.0f), 0.833333f),
            new PosAndScaleSet(new Vector3(1.2f, 2.3f, 6.0f), 0.833333f),
            new PosAndScaleSet(new Vector3(3.0f, 3.1f, 10.0f), 0.833333f),

            new PosAndScaleSet(new Vector3(5.6f, 2.7f, 7.0f), 0.833333f),
            new PosAndScaleSet(new Vector3(7.3f, 3.8f, 11.0f), 0.833333f),
            new PosAndScaleSet(new Vector3(8.0f, 1.9f, 5.0f), 0.833333f),
            new PosAndScaleSet(new Vector3(10.1f, 2.9f, 9.0f), 0.833333f)
        };

        /// <summary>
        /// 編成が1つ ＝ 自分のキャラしかいない場合のマスの座標とスケール
        /// </summary>
        public static readonly PosAndScaleSet[] OnlyOnePartyPosAndSceles = new PosAndScaleSet[]
        {
            new PosAndScaleSet(new Vector3(0.3f, 0.0f, 1.0f), 1.0f),
            new PosAndScaleSet(new Vector3(2.8f, 0.7f, 3.0f), 1.0f),
            new PosAndScaleSet(new Vector3(5.3f, 0.0f, 2.0f), 1.0f),
            new PosAndScaleSet(new Vector3(7.8f, 0.7f, 4.0f), 1.0f),
        };

        /// <summary>
        /// Picks the slot table from the battle's party count and caches the chosen entry in
        /// _posAndScale. An index outside the table returns the last cached value unchanged.
        /// </summary>
        public override PosAndScaleSet posAndScale
        {
            get
            {
                int partyNum = App.core.currentBattleVO.partiesNum;
                if (partyNum > 1)
                {
                    // A slot index of -1 returns the first slot directly, without updating the
                    // cache.
                    if (party_unit_index == -1)
                    {
                        return PosAndScales[0];
                    }

                    // Example: party order 1 and slot index 2 give 1 * 4 + 2 = 6, which is (1.2,
                    // 2.3, 6.0) at scale 0.833333. While party order is still -1, slots 0 to 3
                    // give negative indexes and fall through to the cached value.
                    int pos = _partyOrder * 4 + party_unit_index;

                    if (pos >= 0 && PosAndScales.Length > pos)
                    {
                        _posAndScale = PosAndScales[pos];
                    }

                    return _posAndScale;
                }
                else
                {
                    // With one party, party order is ignored and only the four
                    // OnlyOnePartyPosAndSceles entries are used.
                    int pos = party_unit_index;

                    if (pos >= 0 && OnlyOnePartyPosAndSceles.Length > pos)
                    {
                        _posAndScale = OnlyOnePartyPosAndSceles[pos];
                    }

                    return _posAndScale;
                }
            }
        }

        public int partyOrder
        {
            get
            {
                return _partyOrder;
            }
        }

        /// <summary>
        /// Stores the VO both here and in the base unitVOBase, then builds the chip from the prefab
        /// at the VO's chip_path.
        /// </summary>
        public virtual void Initialize(GameObject a_parentGO, UnitVO a_unitVO, BattlePartyVO battlePartyVO)
        {
            this._parentGO = a_parentGO;
            this._unitVO = a_unitVO;

            unitVOBase = a_unitVO;

            GameObject prefab = BattleAssets.Instance.GetAsset<GameObject>(a_unitVO.chip_path);
            // Party index 1 draws with the MAINPARTY sorting priority. Every other party index
            // uses SUBPARTY_01.
            if (battlePartyVO.party_index == 1)
            {
                InitializeUnitChip(prefab, SORTINGPRIORITY.MAINPARTY);
            }
            else
            {
                InitializeUnitChip(prefab, SORTINGPRIORITY.SUBPARTY_01);
            }
            // The ColorEffect is bound to the chip created just above. DeadFadeOut relies on it to
            // fade the unit out.
            _colorEffect = gameObject.AddComponent<ColorEffect>();
            _colorEffect.Init(this._chipController);
        }

        /// <summary>
        /// バトルに残るかどうかで、表示非表示を切り替える
        /// </summary>
        public void SetObjectActivation()
        {
            // The unit stays on the field while it is one of the battle's active units.
            bool active = App.core.currentBattleVO.active_unitVOs.Any((unitdVO) => {
                // Matches on id, so a unit counts as staying whenever any active unit VO carries
                // the same id.
                return unitdVO.id == info.id;
            });

            if (active)// バトルに残る
            {
                this.gameObject.SetActive(active);  // 表示

                // The upper info panel is shown first and then moved to this unit's current
                // position and scale.
                uiManager.upperUnitInfoManager.Show(this);
                uiManager.upperUnitInfoManager.SyncUnitInfoPosAndScale(this);
            }
            else// バトルから外れる
            {
                this.gameObject.SetActive(active);

                uiManager.upperUnitInfoManager.Hide(this);
            }

            // The buff cursor follows the same active flag in both branches.
            uiManager.buffEffectManager.SetCursorActive(this, active);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Runs the base teardown first, then releases the chip, the VO reference and the info
        /// object.
        /// </summary>
        public override void Destructor()
        {
            base.Destructor();

            // Stop and Dispose run only when the chip reports ready. The reference is cleared
            // either way.
            if (_chipController.IsReady())
            {
                _chipController.Stop();
                _chipController.Dispose();
            }

            _chipController = null;

            _unitVO = null;
            if (_info != null)
            {
                _info.Dispose();
                _info = null;
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// The hate flag and the ATB timer update every frame, before the chip check. That order
        /// keeps them running even after Destructor has cleared the chip.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            UpdateHate();

            if (null != battleATB)
            {
                battleATB.UpdateATBTimer();
            }

            if (_chipController == null)
            {
                return;
            }

            _chipController.TurnLeft();
        }

        private void UpdateHate()
        {
            if (unitManager == null)
            {
                return;
            }

            List<int> list = unitManager.GetHighHateUnitIds();

            // An empty or null list returns early and leaves the previous hate value untouched, so
            // the flag is not reset.
            if (list == null || list.Count == 0)
            {
                return;
            }

            this.unitVO.hate = list.Any((int id) =>
            {
                return this.unitVO.id == id;
            });
        }

        #endregion

        #region Line OR Battle(E2E)

        /// <summary>
        /// バトル開始時に呼び出されるバトルに侵入のみの処理。
        /// 　PartyController.departureOrIntoBattleCouroutine 参照　
        /// </summary>
        /// <param name="a_unit">A_unit.</param>
        public override void SyncUnit(BattleInfo.Unit a_unit)
        {
            // When ValiantSyncUnit returns true, the whole sync is skipped, including listeners
            // and the base sync.
            if (ValiantSyncUnit(a_unit.unixTime))
            {
                return;
            }

            int battle_real_hp = a_unit.real_hp;

            // A unit that was at 0 battle HP and now reports more than 0 is revived first. For
            // example, 0 to 50 calls Reraise(50), which sets real_hp to 50 and loops the wait
            // motion.
            if (this._unitVO.battle_real_hp == 0 && battle_real_hp > 0)
            {
                Utils.Log($"リレイズ処理 unitVO.battle_real_hp = {this._unitVO.battle_real_hp} a_unit.real_hp = {battle_real_hp}", Utils.LogLevel.INFO);

                Reraise(battle_real_hp);
            }

            this._unitVO.battle_real_hp = battle_real_hp;

            // real_hp is only ever raised here. Lowering it to battle_real_hp happens in
            // SyncRealHpWithBattleRealHp.
            if (this._unitVO.real_hp < this._unitVO.battle_real_hp)
            {
                this._unitVO.real_hp = this._unitVO.battle_real_hp;
            }

            this.unitVO.unixTime = a_unit.unixTime;
            this.unitVO.statusVO.hp = a_unit.max_hp;

            this.unitVO.real_mp = a_unit.real_mp;
            this.unitVO.statusVO.mp = a_unit.max_mp;

            this._unitVO.until_next_turn = a_unit.until_next_turn;
            this._unitVO.atb_total_msec = a_unit.atb_total_msec;

            // The ATB timer is synced only after until_next_turn and atb_total_msec have been
            // stored above.
            if (battleATB != null)
            {
                battleATB.SyncATBTimer();
            }

            if (a_unit.ability_info != null)
            {
                AbilityInfo(a_unit.ability_info);
            }

            // Listeners fire after every VO field has been updated, so they read the new values.
            if (onSyncUnit != null)
            {
                onSyncUnit();
            }
            
            base.SyncUnit(a_unit);
        }

        #endregion

        /// <summary>
        /// アビリティクールタイム中だった場合、クールタイムの残り時間を更新する
        /// 
        /// PartyController.BattleResultResponse参照
        /// </summary>
        /// <param name="a_ability_infos">A ability infos.</param>
        public virtual void AbilityInfo(List<BattleInfo.Ability> a_ability_infos)
        {
            // Updates cooldowns for the unit's set active abilities from server data.
            foreach (var ability_info in a_ability_infos)
            {
                // Codes that do not match any ability set on the unit are skipped.
                var abilityVO = this._unitVO.GetSettedActiveAbilityVO(ability_info.code);

                if (abilityVO != null)
                {
                    int msec = ability_info.left_msec;

                    if (msec == 0)
                    {
                        abilityVO.left_msec = 0;
                    }
                    else
                    {
                        // 0.25 - 0.1 = 0.15 の誤差対策で100msec足す
                        abilityVO.left_msec = msec + 100;

                        // 100 ms is added to absorb rounding error, then the result is capped at
                        // the full recast time. With recast 3 s, 2400 becomes 2500, and 2950
                        // becomes 3050 and is capped to 3000.
                        if (abilityVO.left_msec >= abilityVO.recast_sec * 1000)
                        {
                            abilityVO.left_msec = abilityVO.recast_sec * 1000;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the base action runs, action_inquiry is cleared so the unit can no longer be
        /// commanded.
        /// </summary>
        public override void Action(ActionInfo a_info, System.Action actionEffect)
        {
            base.Action(a_info, actionEffect);

            // アクション実行したので行動不能
            this._unitVO.action_inquiry = false;
        }

        public void SpecialAction(ActionInfo a_info)
        {
            // An ability with magic_flg set uses MAGIC mode and other abilities use ABILITY mode.
            // Any other action string leaves the mode as it is, but the flags below are still
            // cleared.
            switch (a_info.action.action)
            {
                case "attack":
                    SetMode(MODE.ATTACK);
                    break;
                case "ability":
                    if (a_info.action.magic_flg)
                    {
                        SetMode(MODE.MAGIC);
                    }
                    else
                    {
                        SetMode(MODE.ABILITY);
                    }
                    break;
            }

            // 行動不能
            this._unitVO.action_inquiry = false;
            this._abilityName = string.Empty;
        }

        /// <summary>
        /// Does nothing when the unit has no ATB.
        /// </summary>
        public void SetStopATB(bool stop)
        {
            if (this.battleATB == null)
            {
                return;
            }
            this.battleATB.stop = stop;
        }

        #region Order Screen Lineup Animation System

        /// <summary>
        /// LEAD 指揮コマンド 更新
        /// </summary>
        public override void Jump()
        {
            // Marks the unit as commandable, then animates the command jump on the parent slot
            // transform.
            this._unitVO.action_inquiry = true;

            var targetTrans = this.transform.parent;

            var tweenChain = new GoTweenChain();
            var tween = targetTrans.localPositionTo(0.1f, this._basePosition + new Vector3(0.0f, 2.0f, 1.0f));
            tween.easeType = GoEaseType.CubicOut;
            var tween2 = targetTrans.localPositionTo(0.1f, this._basePosition + new Vector3(0.0f, 0.0f, 2.0f));
            tween2.easeType = GoEaseType.CubicIn;
            tween2.setOnCompleteHandler((t) =>
            {
                this._chipController.Play("down", false);
                return;
            });

            var tween3 = targetTrans.localPositionTo(0.2f, this._basePosition + new Vector3(0.0f, 10.0f, 0.5f));
            tween3.setOnBeginHandler((t) =>
            {
                this._chipController.Play("magic", false);
                this.CreateJumpEffect();
            });
            tween3.easeType = GoEaseType.QuintOut;

            // Timeline: rise 2 units in 0.1 s, drop back to the base height with z + 2 in 0.1 s
            // and play "down", wait 0.25 s, then shoot up 10 units in 0.2 s while playing "magic".
            tweenChain.append(tween)
                      .append(tween2)
                      .appendDelay(0.25f)
                      .append(tween3);

            tweenChain.play();

            // The chain destroys itself once it finishes.
            tweenChain.setOnCompleteHandler((t) =>
            {
                t.destroy();
                return;
            });
        }

        /// <summary>
        /// 指揮キャンセル時の戻すときのアニメーション
        /// </summary>
        public override void CancelJump()
        {
            // Returns the parent slot to _basePosition over 0.2 s. The mode switches to LOOP
            // immediately, before the tween plays.
            var targetTrans = this.transform.parent;
            GoTween tween = targetTrans.localPositionTo(0.2f, this._basePosition);
            tween.easeType = GoEaseType.QuintOut;

            this.SetMode(MODE.LOOP);

            tween.setOnCompleteHandler((t) => 
            {
                t.destroy();
                return;
            });

            tween.play();
        }

        private void CreateJumpEffect()
        {
        }

        #endregion

        /// <summary>
        /// 勝利モーション
        /// </summary>
        /// <param name="onFinish"></param>
        public override void WinMotion(System.Action onFinish)
        {
            // onFinish is handed to the chip, which runs the "win" motion once.
            this._chipController.Play("win", false, onFinish);
        }

        public override void BuffNotify(BattleInfo.Buff a_info)
        {
            base.BuffNotify(a_info);

            // The info getter builds an instance when none exists, so this forwards the buff
            // whenever an OnBuffNotify handler is set.
            if (this.info != null)
            {
                if (this.info.OnBuffNotify != null)
                {
                    this.info.OnBuffNotify(a_info);
                }
            }
        }

        /// <summary>
        /// Stores the party order first, because the posAndScale read below depends on it.
        /// </summary>
        public void SetInitPosAndScale(int partyOrder)
        {
            this._partyOrder = partyOrder;

            var posAndScale = this.posAndScale;
            var pos = posAndScale.pos;
            this._basePosition = new Vector3(pos.x, pos.y, pos.z);

            // 編成位置の親をいじる
            this.transform.parent.localPosition = this._basePosition;
            // Places and uniformly scales the parent transform, which Jump and CancelJump later
            // move. The buff cursor is then moved to match.
            this.transform.parent.localScale = posAndScale.scale * Vector3.one;

            uiManager.buffEffectManager.SetCursorPos(this);
        }

        /// <summary>
        /// Plays "down" once and holds STONE_LOOP mode.
        /// </summary>
        protected override void StartStone()
        {
            this._chipController.Play("down", false);
            this.SetMode(MODE.STONE_LOOP);
        }

        /// <summary>
        /// Returns to the looping "wait" motion and LOOP mode.
        /// </summary>
        protected override void StopStone()
        {
            this._chipController.Play("wait", true);
            this.SetMode(MODE.LOOP);
        }

        /// <summary>
        /// After the base handling and the death sound, the callback runs only once the colour
        /// fade-out completes.
        /// </summary>
        protected override void DeadFadeOut(System.Action callback)
        {
            Debug.Log($"[PlayerBattleUnit.DeadFadeOut]" + this.unitVOBase.name);

            base.DeadFadeOut(callback);

            SoundManager.Instance.PlaySE(BattleSEAsset.Instance.unitDeath);

            this._colorEffect.StartFadeOut(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Revives the unit and sets real_hp to the revived HP, which SyncUnit then copies into
        /// battle_real_hp.
        /// </summary>
        public override void Reraise(int real_hp)
        {
            base.Reraise(real_hp);

            this._chipController.Play("wait", true);
            this._unitVO.real_hp = real_hp;
        }

        #region アニメーション

        public void PlayStartMotion()
        {
            InSet();
        }

        /// <summary>
        /// イン管理
        /// </summary>
        public void InSet()
        {
            Debug.Log($"[PlayerBattleUnit.InSet] "
                + $"playerName:{this._unitVO.player_name} "
                + $"name:{this._unitVO.name}");

            // A living unit enters the battle and walks in a loop. A dead unit only plays "down"
            // once.
            if (this.unitVO.alive)
            {
                SetInBattle();
                this._chipController.Play("walk", true);
            }
            else
            {
                this._chipController.Play("down", false);
            }
        }

        public void OutSet()
        {
            Debug.Log($"[PlayerBattleUnit.OutSet] "
                + $"playerName:{this._unitVO.player_name} "
                + $"name:{this._unitVO.name}");

            // Over 0.4 s with BackIn easing, squashes the unit to scale (0, 2, 1) and fades the
            // material "_Color" to transparent grey.
            GoTweenConfig config = new GoTweenConfig();
            config.setEaseType(GoEaseType.BackIn);
            config.scale(new Vector3(0.0f, 2.0f, 1.0f));
            config.materialColor(new Color(0.5f, 0.5f, 0.5f, 0.0f), "_Color");
            config.onComplete((tween) => {
                // Restores scale 1 before deactivating, so the unit appears at normal size when it
                // is activated again.
                this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                this.gameObject.SetActive(false);
            });
            Go.to(this.transform, 0.4f, config);
        }

        public void KnockbackSet()
        {
            Debug.Log($"PlayerBattleUnit.KnockBackSet "
                + $"playerName:{this._unitVO.player_name}"
                + $"name:{this._unitVO.name}");

            // Hides the unit at once, with no tween.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Brings real_hp into line with battle_real_hp, then notifies the same listeners that
        /// SyncUnit uses.
        /// </summary>
        protected override void SyncRealHpWithBattleRealHp()
        {
            // 死ぬモーションが終わった時の処理

            this._unitVO.real_hp = this._unitVO.battle_real_hp;

            if (onSyncUnit != null)
            {
                onSyncUnit();
            }
        }
        #endregion

        #region Ability

        public override void Ability()
        {
            base.Ability();

            // Ability and Attack both look up a per-unit sound asset named from the unit_code.
            // When the asset is missing, no sound plays.
            var go = BattleAssets.Instance.GetAsset<GameObject>(AssetBundlePaths.se_path + "se_battleunit_" + this.unitVO.unit_code + "_attack");

            if (go != null)
            {
                SoundManager.Instance.PlaySE(go.GetComponent<SEData>());
            }
        }

        protected override void Attack()
        {
            base.Attack();

            var go = BattleAssets.Instance.GetAsset<GameObject>(AssetBundlePaths.se_path + "se_battleunit_" + this.unitVO.unit_code + "_attack");

            if (go != null)
            {
                SoundManager.Instance.PlaySE(go.GetComponent<SEData>());
            }
        }

        public override void Magic()
        {
            base.Magic();

            // Magic always plays the shared unit magic sound.
            var se = BattleSEAsset.Instance.unitMagic;
            SoundManager.Instance.PlaySE(se);
        }

        #endregion
    }
}
