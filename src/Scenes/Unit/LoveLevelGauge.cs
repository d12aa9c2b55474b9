/*
 * Shows a unit's grade number, grade exp gauge and soul item icon, or a full gauge with Max! once
 * the unit's grade is limited. A balloon can be toggled separately.
 */
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared;
using Scenes.Shared.Icon;
using Jalriren.Util;
using Jalriren.UI;
using Jalriren.Sound;
using Jalriren.VO;

namespace Scenes.Unit {
	public class LoveLevelGauge : MonoBehaviour {
		[SerializeField] Image _expGaugeImage;
		[SerializeField] ImageNum _gradeNum;
		[SerializeField] Text _expText;
		[SerializeField] GameObject _balloonGO;
		[SerializeField] ItemIcon _loveItemIcon;
		
		const float LOVE_ICON_SIZE = 72f;
		
		public void Set(UnitVO unitVO) {
			// The icon comes from the first SOUL item whose kind_code equals the unit code; a
			// matching item is expected to exist.
			ItemMasterVO loveItemMaster = MasterVO.Instance.item_masters.Find(a => a.kind == (int)ItemMasterVO.ITEM_KIND.SOUL && a.kind_code == unitVO.unit_code);
			_loveItemIcon.Initialize(loveItemMaster.code, LOVE_ICON_SIZE);
			
			if (unitVO.limit_grade) {
				SetMaxGrade(unitVO.grade);
			}
			else {
				int requiredGradeExp = unitVO.unitGradeMaster.required_exp;
				Set(unitVO.grade, unitVO.grade_exp, requiredGradeExp);
			}
		}
		
		public void Set(int grade, int gradeExp, int requiredGradeExp) {
			_gradeNum.CreateNum(grade, ImageNum.ALIGNMENT.CENTER);
			// Fill is gradeExp divided by requiredGradeExp; for example, 45 of 180 gives 0.25.
			_expGaugeImage.fillAmount = (float)gradeExp / requiredGradeExp;
			_expText.text = "Next <color=#566187FF>" + gradeExp + "</color>/" + requiredGradeExp;
		}
		
		public void SetMaxGrade(int maxGrade) {
			_gradeNum.CreateNum(maxGrade, ImageNum.ALIGNMENT.CENTER);
			_expGaugeImage.fillAmount = 1;
			_expText.text = "Max!";
		}
		
		public void ShowBalloon() {
			_balloonGO.SetActive(true);
		}
		
		public void HideBalloon() {
			_balloonGO.SetActive(false);
		}
	}
}
