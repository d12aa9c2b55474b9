/*
 * Shows an enemy's HP gauge, buff icons, a name plate that hides after five seconds, and a
 * charge-break gauge above the unit. Init must run first: it builds the buff frame, hooks it to
 * the unit's buff events and stores the unit that every frame's refresh reads. The base class's
 * virtual calls show and hide the break gauge. Hiding on a break runs a coroutine held in
 * _currentCoroutine; while that field is set the gauge reads zero, and a new show cancels the
 * coroutine. Disabling or destroying the object also stops it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
    public class UpperEnemyUnitInfo : UpperUnitInfo
    {
        /// <summary>
        /// Animator state played when the gauge leaves after a break.
        /// </summary>
        public static string BREAK_OUT = "Gauge_Charge_out";

        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private GameObject _nameplateGO;
        [SerializeField]
        private Image _chargeBreakGauge;
        [SerializeField]
        private Animator _chargeBreakGaugeAnimator;

        protected Unit.EnemyBattleUnit enemyBattleUnit { get; set; }
        /// <summary>
        /// Seconds summed over frames and never reset in this class, so the five-second name plate
        /// timeout counts from the first Update.
        /// </summary>
        private float _deltaTime;
        /// <summary>
        /// Non-null only while HideChergeBreak runs, and used as a busy flag by the show, hide and
        /// fill methods.
        /// </summary>
        private Coroutine _currentCoroutine;

        public virtual void Init(Unit.EnemyBattleUnit unit)
        {
            InitBuffFrame(3);
            // The buff frame is subscribed directly, so notifications reach it without passing
            // through OnBuffNotify below.
            unit.info.OnBuffNotify += _buffFrame.BuffNotify;

            enemyBattleUnit = unit;
            _nameplateGO.SetActive(true);
            _nameText.text = VO.MasterVO.Instance.EnemyUnitMasterDic[unit.enemyUnitVO.code].name;
        }

        public void OnBuffNotify(BattleInfo.Buff buff)
        {
            if (_buffFrame == null)
            {
                return;
            }

            _buffFrame.BuffNotify(buff);
        }

        private void Update()
        {
            // UpdateInfo runs before _deltaTime grows, so the name plate check sees the previous
            // frame's total.
            UpdateInfo();
            _deltaTime += Time.deltaTime;
        }

        protected virtual void UpdateInfo()
        {
            // After Dispose nulls _buffFrame, or while the ignore flag is set, nothing on the
            // panel changes, including the name plate timeout.
            if (_buffFrame == null || _ignoreFlag)
            {
                return;
            }

            // The float casts keep integer HP from dividing to 0 or 1; for example, 250 of 1000
            // gives 0.25.
            _hpGauge.fillAmount = (float)enemyBattleUnit.enemyUnitVO.real_hp / (float)enemyBattleUnit.enemyUnitVO.max_hp;
            _buffFrame.Update();
            SetBreakGauge();

            if (_nameplateGO.activeSelf)
            {
                if (_deltaTime >= 5f)
                {
                    _nameplateGO.SetActive(false);
                }
            }
        }

        private void SetBreakGauge()
        {
            if (_chargeBreakGaugeAnimator.gameObject.activeSelf)
            {
                // While the break coroutine runs, or when max_break_hp is 0 and would divide by
                // zero, the fill is forced to 0. Otherwise it is break_hp / max_break_hp; for
                // example, 30 of 120 gives 0.25.
                _chargeBreakGauge.fillAmount = _currentCoroutine == null && enemyBattleUnit.enemyUnitVO.max_break_hp != 0 ? (float)enemyBattleUnit.enemyUnitVO.break_hp / (float)enemyBattleUnit.enemyUnitVO.max_break_hp : 0f;
            }
        }

        public override void ShowChargeBreakGauge()
        {
            base.ShowChargeBreakGauge();

            // Only a hidden gauge or one mid break-out is re-shown. A visible idle gauge keeps its
            // current fill.
            if (!_chargeBreakGaugeAnimator.gameObject.activeSelf || _currentCoroutine != null)
            {
                CoroutineDispose();

                // Rebind resets the Animator so a break-out animation cut off by CoroutineDispose
                // does not resume.
                _chargeBreakGaugeAnimator.Rebind();
                _chargeBreakGaugeAnimator.gameObject.SetActive(true);
                // Full until the next UpdateInfo writes the real ratio through SetBreakGauge.
                _chargeBreakGauge.fillAmount = 1f;
            }
        }

        public override void HideChargeBreakGauge(bool isBreak)
        {
            base.HideChargeBreakGauge(isBreak);

            // A running break-out is not restarted, and a coroutine cannot be started on an
            // inactive object.
            if (_currentCoroutine != null || !gameObject.activeSelf)
            {
                return;
            }
            if (isBreak)
            {
                // Started by method name; the returned handle is what CoroutineDispose stops.
                _currentCoroutine = StartCoroutine(nameof(HideChergeBreak));
            }
            else
            {
                _chargeBreakGaugeAnimator.gameObject.SetActive(false);
            }
        }

        private IEnumerator HideChergeBreak()
        {
            yield return new WaitForSeconds(0.4f);

            _chargeBreakGauge.fillAmount = 0f;

            _chargeBreakGaugeAnimator.Rebind();
            _chargeBreakGaugeAnimator.Play(BREAK_OUT);

            // One frame's wait lets the Animator enter BREAK_OUT before its state info is read, so
            // normalizedTime is not read from the previous state.
            yield return null;

            yield return new WaitWhile(delegate ()
            {
                // normalizedTime reaches 1 when the state has played through once.
                return _chargeBreakGaugeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
            });

            _chargeBreakGaugeAnimator.gameObject.SetActive(false);
            // Clearing the handle lets later show and hide calls act again.
            _currentCoroutine = null;
        }

        private void CoroutineDispose()
        {
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }
        }

        public void Dispose()
        {
            // With the frame gone, UpdateInfo and OnBuffNotify return early from now on.
            _buffFrame.Dispose();
            _buffFrame = null;
        }

        private void OnDisable()
        {
            // Only an interrupted break-out hides the gauge here; an idle visible gauge stays
            // active.
            if (_currentCoroutine != null)
            {
                CoroutineDispose();

                _chargeBreakGaugeAnimator.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            CoroutineDispose();
        }
    }
}
