/*
 * Hold-to-charge level up paid with mana. While the button is held, Update moves mana from a local
 * copy of the player's money into the exp bar each frame. It levels up locally whenever the bar
 * fills and pauses briefly after each level. Releasing sends one LevelUpWithMoney request priced
 * for the whole levels gained, and partial exp drains back into mana frame by frame. Nothing here
 * writes the mana copy back to the player.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared;

namespace Scenes.Unit.LevelUp {
    public class LevelUpGroup : MonoBehaviour {
        #region private field
        [SerializeField] private ImageNum _beforeLevel;
        [SerializeField] private ImageNum _afterLevel;
        [SerializeField] private ImageNum _maxLevel;
        [SerializeField] private Text     _haveMana;
        [SerializeField] private Image    _expGauge;
        [SerializeField] private GameObject       _levelUpGO;
        [SerializeField] private ParticleSystem   _injectEffect;
        [SerializeField] private Button           _injectionButton;

        [SerializeField] private SEData _chargingSE;
        [SerializeField] private SEData _levelupSE;

        private Action<StatusVO, StatusVO, UnitVO, VoiceMasterVO> _onLevelUp;

        private UnitVO _unitVO;
        private bool _buttonDown;
        /// <summary>
        /// Committed exp floor: the unit's exp at SetData, reset to 0 by each local level-up. When
        /// the button is released the bar drains back to it.
        /// </summary>
        private int  _cacheExp         = 0;
        private int  _currentExp       = 0;
        private int  _currentLevel     = 0;
        private int  _currentMana      = 0;
        private int  _maxExp           = 0;
        private int  _upExpPerSec      = 0;
        /// <summary>
        /// A negative value is a post-level-up pause that Update counts up to 0.
        /// </summary>
        private float _pressSec         = 0;
        #endregion

        private static Color AFTER_LEVEL_COLOR = new Color(255 / 255f, 231 / 255f, 30 / 255f, 255 / 255f);

        public float animSpeed {
            // Rises by 0.5 per level gained in this session. From level 10 to 12 it is 2.0, which
            // shortens the pause and raises the fill rate.
            get { return 1.0f + (_currentLevel - _unitVO.job_level) * 0.5f; }
        }

        public void Initialize(Action<StatusVO, StatusVO, UnitVO, VoiceMasterVO> onLevelUp) {
            _onLevelUp = onLevelUp;
        }

        public void SetData(UnitVO unitVO) {
            _unitVO = unitVO;
            _beforeLevel.CreateNum(_unitVO.job_level, ImageNum.ALIGNMENT.RIGHT, 0);
            _afterLevel.CreateNum(_unitVO.job_level, ImageNum.ALIGNMENT.RIGHT, 0);
            _afterLevel.SetColor(AFTER_LEVEL_COLOR);
            _maxLevel.CreateNum(_unitVO.max_level, ImageNum.ALIGNMENT.LEFT, 0);
            _currentExp     = _cacheExp = unitVO.exp;
            _currentLevel   = unitVO.job_level;
            _currentMana    = App.core.playerVO.money;
            InitCurrentLevelParam();
            UpdateGauge();
            UpdateMana();
            SetInjectEmission(false);

            _levelUpGO.SetActive(false);
            if (_currentLevel < _unitVO.max_level) {
                _injectionButton.interactable = true;
            } else {
                _injectionButton.interactable = false;
                ShortMessage.Show("最大レベルに達しました。");
            }
        }

        private void Update() {
            // While paused no exp moves, and the gauge keeps the full fill set by LevelUp.
            if (_pressSec < 0) {
                _pressSec += Time.deltaTime;
                return;
            }
            // At least 1 per frame. With _upExpPerSec 601 and a 0.016 s frame this is 1 + 9 = 10.
            int upExp = 1 + (int) (_upExpPerSec * Time.deltaTime);
            if (_buttonDown) {
                if (_currentExp <= _maxExp && _currentLevel < _unitVO.max_level && _currentMana > 0) {
                    if (upExp > _currentMana) {
                        upExp = _currentMana;
                    }
                    // Only the exact remainder is charged, so overshoot is not carried into the
                    // next level. The early return keeps the full gauge that LevelUp set.
                    if (_currentExp + upExp >= _maxExp) {
                        _currentMana -= _maxExp - _currentExp;
                        LevelUp();
                        SoundManager.Instance.PlaySE(_levelupSE);
                        return;
                    } else {
                        _currentExp += upExp;
                        _currentMana -= upExp;
                    }
                } else if (_currentMana == 0) {
                    SetInjectEmission(false);
                }
            } else {
                // Released: exp above the committed floor flows back into mana, clamped to stop
                // exactly at _cacheExp.
                if (_cacheExp < _currentExp) {
                    if (_currentExp - upExp <= _cacheExp) {
                        _currentMana += (_currentExp - _cacheExp);
                        _currentExp = _cacheExp;
                    } else {
                        _currentExp -= upExp;
                        _currentMana += upExp;
                    }
                }
            }
            UpdateGauge();
            UpdateMana();
        }

        public void UpdateGauge() {
            var fillAmount = 0.0f;
            // When the level has no master entry, the max is zero and the gauge stays empty
            // instead of dividing by zero.
            if (_maxExp != 0) {
                fillAmount = _currentExp / (float) _maxExp;
            }
            _expGauge.fillAmount = fillAmount;
        }

        public void UpdateMana() {
            _haveMana.text = Utils.ConvertIntegerToCommaString(_currentMana);
        }

        public void LevelUp() {
            _cacheExp         = _currentExp = 0;
            _currentLevel     = _currentLevel + 1;
            InitCurrentLevelParam();
            // Pauses for 1/animSpeed seconds; at speed 1.5 this is about 0.67 s.
            _pressSec         = -1 / animSpeed;

            _levelUpGO.Refresh();

            _afterLevel.CreateNum(_currentLevel, ImageNum.ALIGNMENT.RIGHT, 0);
            _afterLevel.SetColor(AFTER_LEVEL_COLOR);

            _expGauge.fillAmount = 1f;
        }

        private void InitCurrentLevelParam() {
            if (MasterVO.Instance.UnitLevelMasterDic.ContainsKey(_currentLevel)) {
                _maxExp = MasterVO.Instance.UnitLevelMasterDic[_currentLevel].required_exp;
            } else {
                _maxExp = 0;
            }
            // Fills one bar in about 1/animSpeed seconds; maxExp 600 at speed 1 gives 601.
            _upExpPerSec      = (int) (1 + _maxExp * animSpeed);
        }

        //--------- Button ---------//
        public void OnPointerDownInjectionButton() {
            // Clearing the pause lets a new press charge at once.
            _pressSec        = 0;
            InitCurrentLevelParam();
            _buttonDown      = true;
            if (_currentLevel < _unitVO.max_level) {
                SetInjectEmission(true);
            }
        }

        public void OnPointerUpInjectionButton() {
            if (_unitVO.job_level < _currentLevel) {
                // Charges the rest of the starting level plus every whole level below
                // _currentLevel; partial progress is not charged. At level 5 with exp 30,
                // requirements of 100 at level 5 and 200 at level 6, reaching 7 costs 70 + 200 =
                // 270.
                int needMoney = MasterVO.Instance.UnitLevelMasterDic[_unitVO.job_level].required_exp - _unitVO.exp;
                for (int i = _unitVO.job_level + 1; i < _currentLevel; i++) {
                    needMoney += MasterVO.Instance.UnitLevelMasterDic[i].required_exp;
                }
                var beforeStatus = MasterVO.Instance.UnitLevelAttributeMasterDic[_unitVO.unitMaster.unit_level_attribute_group_code][_unitVO.job_level];
                var afterStatus = MasterVO.Instance.UnitLevelAttributeMasterDic[_unitVO.unitMaster.unit_level_attribute_group_code][_currentLevel];
                App.proxy.unitProxy.LevelUpWithMoney(_unitVO, needMoney, _currentLevel, (unitVO, voiceMasterVO) => {
                    _onLevelUp?.Invoke(beforeStatus, afterStatus, unitVO, voiceMasterVO);
                });
            } else if (_unitVO.max_level == _currentLevel) {
                ShortMessage.Show("最大レベルに達しました。");
            } else if (_currentMana == 0) {
                ShortMessage.Show("レベルアップに必要なマナが足りません。");
            }
            _buttonDown = false;
            SetInjectEmission(false);
        }

        private void SetInjectEmission(bool active) {
            // The root emission and every child emission are toggled together; the charging sound
            // plays only when turning on.
            var emission           = _injectEffect.emission;
            emission.enabled       = active;
            var particleSystems = _injectEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (var child in particleSystems) {
                var emissionchild = child.emission;
                emissionchild.enabled = active;
            }

            if (active) {
                SoundManager.Instance.PlaySE(_chargingSE);
            }
        }

        //Handlerよりキャンセルされたとき
        public void Cancel() {
            // Stops charging without a request or turning the effect off. Update then drains
            // uncommitted exp back into mana.
            _buttonDown = false;
        }
    }
}
