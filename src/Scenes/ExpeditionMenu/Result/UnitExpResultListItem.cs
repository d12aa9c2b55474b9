/*
 * Shows one unit's experience gain after an expedition and animates its gauge through any
 * level-ups. Initialize fills the fixed parts and binds the Level and Exp reactive properties to
 * the level text and the gauge. PlayExpTween then chains tweens that drive Exp, and their
 * completion handlers raise Level. UpdateGrobalUnitLevelAndExp copies the current Level and Exp
 * back to the shared unit list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;
using Jalriren.Sound;
using Jalriren.VO;
using UniRx;
using Jalriren.Core;

namespace Scenes.ExpeditionMenu.Result {
public class UnitExpResultListItem : MonoBehaviour {
	Dictionary<int, UnitLevelMasterVO> levelMaster {
		get { return MasterVO.Instance.UnitLevelMasterDic; }
	}

	[SerializeField] SimpleUnitIcon _unitIcon;        //キャラアイコン
	[SerializeField] Text _gainExpText; 				 //獲得経験値テキスト
	[SerializeField] Image _expGauge; 				 //経験値ゲージ
	[SerializeField] Text _levelText;				 //レベルテキスト
	[SerializeField] GameObject _levelUpGO;			 //レベルアップ時に表示するGO
	[SerializeField] Image _hpGauge;					 //HPゲージ
	[SerializeField] Image _mpGauge;					 //MPゲージ
	[SerializeField] SEData _levelUpSE;

	UnitVO _unitVO;                   //ユニットデータ
	ReactiveProperty<int> Exp = new ReactiveProperty<int>(0);			//現在の経験値
	ReactiveProperty<int> Level = new ReactiveProperty<int>(0);			//現在のレベル
	int _gainExp;						//獲得経験値


	//ユニットの経験値に関する情報を表示

	public void Initialize (UnitVO unitVO, int gainExp) {
		_unitVO = unitVO;
		_gainExp = gainExp;

		_unitIcon.Set(unitVO.unit_code);

		_gainExpText.text = "+" + gainExp;

		_hpGauge.fillAmount = ((float)unitVO.real_hp / (float)unitVO.statusVO.hp);
		_mpGauge.fillAmount = ((float)unitVO.real_mp / (float)unitVO.statusVO.mp);

		Level.Value = unitVO.job_level;
		Exp.Value = unitVO.exp;

		Level.Select(a => "Lv" + a).SubscribeToText(_levelText);
		// The fill is Exp divided by the requirement of the current Level, so the gauge empties
		// when a level-up sets Exp to 0.
		Exp.Subscribe(a => {
			_expGauge.fillAmount = (float)a / (float)levelMaster[Level.Value].required_exp;
		});
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	//レベルアップをプレゼンテーションする
	public float PlayExpTween() {
		// 各レベルアップ分の状態をを絵作りにまとめる
		GoTweenChain chain = new GoTweenChain();
		// Plays out the gain one level at a time. For example, with a requirement of 100, exp of
		// 80 and a gain of 50, the first tween fills to 100 and levels up with 30 left over. If
		// the next level needs 120, a second tween runs to 30, for 1.0 seconds in total.
		int exp = _gainExp;
		int current_exp = _unitVO.exp;
		int current_level = _unitVO.job_level;
		float time = 0;

		while (exp > 0) {
			// 次のレベルに必要な剰余
			int left_exp = levelMaster[current_level].required_exp - current_exp;

			// 次のレベルに上がる
			if (exp >= left_exp) {
				// 1段分の演出
				GoTween goTween = ExpGaugeTween(levelMaster[current_level].required_exp, 0.5f);
				// Below the maximum level the leftover carries on. At the maximum level the gauge
				// stops at that level's requirement and the rest of the gain is dropped.
				if (_unitVO.max_level > current_level) {
					goTween.setOnCompleteHandler(t => {
						Exp.Value = 0;
						Level.Value++;

						_levelUpGO.Refresh();
                        SoundManager.Instance.PlaySE(_levelUpSE);
					});
					exp -= left_exp;
				}
				// 上限到達したのでmax_expで停止
				else {
					goTween.setOnCompleteHandler(t => {
						Exp.Value = MasterVO.Instance.UnitLevelMasterDic[_unitVO.max_level].required_exp;
					});
					exp = 0;
				}
				chain.append(goTween);
				current_level++;
				current_exp = 0;
				time += 0.5f;
			}
			// レベルが上がらない
			else {
				//1段分の演出
				GoTween goTween = ExpGaugeTween(current_exp + exp, 0.5f);
				chain.append(goTween);
				current_exp += exp;
				exp = 0;
				time += 0.5f;
			}
		}

		// A gain of zero or less builds no tweens, so the chain is destroyed without playing and 0
		// is returned. Callers can use the returned seconds to wait for the animation.
		if (time > 0) {
			chain.setOnCompleteHandler(t => {
				chain.destroy();
			});
			chain.play();
		}
		else {
			chain.destroy();
		}
		return time;
	}

	GoTween ExpGaugeTween(int toExp, float sec) {
		GoTweenConfig goTweenConfig = new GoTweenConfig();
		// The tween animates the ReactiveProperty's Value directly, which fires the Exp
		// subscription on every step.
		goTweenConfig.intProp("Value", toExp);
		GoTween goTween = new GoTween(Exp, sec, goTweenConfig);
		return goTween;
	}

	//グローバルシーンのユニットの経験値/レベルを更新する
	public void UpdateGrobalUnitLevelAndExp() {
		// Writes back whatever Level and Exp hold at the moment of the call, so calling before the
		// chain finishes stores partial progress.
		if (_unitVO == null) return;
		UnitVO grobalUnitVO = App.core.unitVOs.FirstOrDefault(a => a.id == _unitVO.id);
		if (grobalUnitVO != null) {
			grobalUnitVO.job_level = Level.Value;
			grobalUnitVO.exp = Exp.Value;
			grobalUnitVO.ResetStatusVO();
		}
	}
}
}
