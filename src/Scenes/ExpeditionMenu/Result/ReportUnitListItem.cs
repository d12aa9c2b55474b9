using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared;
using Scenes.Shared.Icon;

namespace Scenes.ExpeditionMenu.Result
{
	/// <summary>
	/// One unit row showing total and average figures; only one set is visible at a time.
	/// </summary>
	public class ReportUnitListItem : MonoBehaviour
	{
		[SerializeField]
		private Text _takeDamageText;
		[SerializeField]
		private Text _giveDamageText;
		[SerializeField]
		private Text _healText;
		[SerializeField]
		private Text _averageTakeDamageText;
		[SerializeField]
		private Text _averageGiveDamageText;
		[SerializeField]
		private Text _averageHealText;
		[SerializeField]
		private SimpleUnitIcon _unitIcon;

		/// <summary>
		/// Plain data for one row. Averages are integer totals divided by hit counts, and any value
		/// left unset stays 0.
		/// </summary>
		public class ReportUnitListItemVO
		{
			public UnitVO unitVO;
			public int takeDamage;
			public int giveDamage;
			public int heal;
			public int averageTakeDamage;
			public int averageGiveDamage;
			public int averageHeal;
		}

		/// <summary>
		/// displayAvatarBonus is accepted but does not change what this method shows.
		/// </summary>
		public void Initialize(ReportUnitListItemVO vo,bool displayAvatarBonus = false)
		{
			_takeDamageText.text = vo.takeDamage.ToString();
			_giveDamageText.text = vo.giveDamage.ToString();
			_healText.text = vo.heal.ToString();
			_averageTakeDamageText.text = vo.averageTakeDamage.ToString();
			_averageGiveDamageText.text = vo.averageGiveDamage.ToString();
			_averageHealText.text = vo.averageHeal.ToString();
			_unitIcon.Set(vo.unitVO.unit_code);
		}

		/// <summary>
		/// Totals are visible when the toggle is on, averages when it is off.
		/// </summary>
		public void toggleSumAverage(bool sumToggleIsOn)
		{
			_takeDamageText.gameObject.SetActive(sumToggleIsOn);
			_giveDamageText.gameObject.SetActive(sumToggleIsOn);
			_healText.gameObject.SetActive(sumToggleIsOn);
			_averageHealText.gameObject.SetActive(!sumToggleIsOn);
			_averageTakeDamageText.gameObject.SetActive(!sumToggleIsOn);
			_averageGiveDamageText.gameObject.SetActive(!sumToggleIsOn);
		}
	}
}
