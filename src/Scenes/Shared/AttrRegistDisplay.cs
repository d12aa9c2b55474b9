/*
 * Shows six attribute resistances, each as a percentage text and as one vertex of a radar chart.
 * The two public `SetData` overloads read the same six fields from a player status or an enemy
 * master. They pass them, in a fixed order, to the private `SetData`. That method renders them and
 * caches the raw values. `AddAttrRegist` then changes a single cached value by a delta and redraws
 * it. `SetColor` and `ResetAllColor` only change text colors.
 */
using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared
{
	public class AttrRegistDisplay : MonoBehaviour
	{
		[SerializeField] Text _physicalRegistText;
		[SerializeField] Text _fireRegistText;
		[SerializeField] Text _waterRegistText;
		[SerializeField] Text _windRegistText;
		[SerializeField] Text _holyRegistText;
		[SerializeField] Text _darkRegistText;
		/// <summary>
		/// The chart vertex index differs from the text order: physical 0, dark 1, fire 2, wind 3,
		/// water 4, light 5.
		/// </summary>
		[SerializeField] RadarChartPolygonUGUI _raderChart;

		/// <summary>
		/// The last rendered raw values. `AddAttrRegist` adds to these, so repeated deltas
		/// accumulate until the next `SetData`.
		/// </summary>
		int _physicalRegistCache = 0;
		int _fireRegistCache = 0;
		int _waterRegistCache = 0;
		int _windRegistCache = 0;
		int _holyRegistCache = 0;
		int _darkRegistCache = 0;

		/// <summary>
		/// set attribute descriptions by calculated status 
		/// </summary>
		/// <param name="statusVO"></param>
		public void SetData(StatusVO statusVO)
		{
			// The list order must match the positional reads in the private `SetData`: index 0 is
			// physical, through index 5 dark.
			var attrRegists = new List<int>()
			{
				statusVO.resistance_attr1,
				statusVO.resistance_attr10,
				statusVO.resistance_attr11,
				statusVO.resistance_attr12,
				statusVO.resistance_attr20,
				statusVO.resistance_attr21,
			};

			SetData(attrRegists);
		}

		/// <summary>
		/// set attribute descriptions by enemy parameter 
		/// </summary>
		/// <param name="enemyUnitMasterVO"></param>
		public void SetData(EnemyUnitMasterVO enemyUnitMasterVO)
		{
			var attrRegists = new List<int>()
			{
				enemyUnitMasterVO.resistance_attr1,
				enemyUnitMasterVO.resistance_attr10,
				enemyUnitMasterVO.resistance_attr11,
				enemyUnitMasterVO.resistance_attr12,
				enemyUnitMasterVO.resistance_attr20,
				enemyUnitMasterVO.resistance_attr21,
			};

			SetData(attrRegists);
		}

		void SetData(List<int> attrRegists)
		{
			// 物理耐性
			SetAttrRegistUI(_physicalRegistText, 0, attrRegists[0]);

			// 火耐性
			SetAttrRegistUI(_fireRegistText, 2, attrRegists[1]);

			// 水耐性
			SetAttrRegistUI(_waterRegistText, 4, attrRegists[2]);

			// 風耐性
			SetAttrRegistUI(_windRegistText, 3, attrRegists[3]);

			// 光耐性
			SetAttrRegistUI(_holyRegistText, 5, attrRegists[4]);

			// 闇耐性
			SetAttrRegistUI(_darkRegistText, 1, attrRegists[5]);

			_physicalRegistCache = attrRegists[0];
			_fireRegistCache = attrRegists[1];
			_waterRegistCache = attrRegists[2];
			_windRegistCache = attrRegists[3];
			_holyRegistCache = attrRegists[4];
			_darkRegistCache = attrRegists[5];
		}

		public void AddAttrRegist(StatusVO.ATTR_REGIST_KIND kind, int diffStatus)
		{
			// A kind not listed here changes nothing.
			switch (kind)
			{
				case StatusVO.ATTR_REGIST_KIND.PHYSICAL:
					_physicalRegistCache += diffStatus;
					SetAttrRegistUI(_physicalRegistText, 0, _physicalRegistCache);
					break;
				case StatusVO.ATTR_REGIST_KIND.FIRE:
					_fireRegistCache += diffStatus;
					SetAttrRegistUI(_fireRegistText, 2, _fireRegistCache);
					break;
				case StatusVO.ATTR_REGIST_KIND.WATER:
					_waterRegistCache += diffStatus;
					SetAttrRegistUI(_waterRegistText, 4, _waterRegistCache);
					break;
				case StatusVO.ATTR_REGIST_KIND.WIND:
					_windRegistCache += diffStatus;
					SetAttrRegistUI(_windRegistText, 3, _windRegistCache);
					break;
				case StatusVO.ATTR_REGIST_KIND.LIGHT:
					_holyRegistCache += diffStatus;
					SetAttrRegistUI(_holyRegistText, 5, _holyRegistCache);
					break;
				case StatusVO.ATTR_REGIST_KIND.DARK:
					_darkRegistCache += diffStatus;
					SetAttrRegistUI(_darkRegistText, 1, _darkRegistCache);
					break;
			}
		}

		public void SetColor(StatusVO.ATTR_REGIST_KIND kind, Color newColor)
		{
			switch (kind)
			{
				case StatusVO.ATTR_REGIST_KIND.PHYSICAL:
					_physicalRegistText.color = newColor;
					break;
				case StatusVO.ATTR_REGIST_KIND.FIRE:
					_fireRegistText.color = newColor;
					break;
				case StatusVO.ATTR_REGIST_KIND.WATER:
					_waterRegistText.color = newColor;
					break;
				case StatusVO.ATTR_REGIST_KIND.WIND:
					_windRegistText.color = newColor;
					break;
				case StatusVO.ATTR_REGIST_KIND.LIGHT:
					_holyRegistText.color = newColor;
					break;
				case StatusVO.ATTR_REGIST_KIND.DARK:
					_darkRegistText.color = newColor;
					break;

			}
		}

		public void ResetAllColor()
		{
			// FFF4E8
			Color beige;
			// All six texts get the same color parsed from this hex string, which includes a
			// full-alpha component.
			ColorUtility.TryParseHtmlString("#FFF4E8FF", out beige);

			_physicalRegistText.color = beige;
			_fireRegistText.color = beige;
			_waterRegistText.color = beige;
			_windRegistText.color = beige;
			_holyRegistText.color = beige;
			_darkRegistText.color = beige;
		}

		void SetAttrRegistUI(Text text, int graphVolumeIndex, int regist)
		{
			// Raw values are in tenths of a percent: a value of 250 shows as about 25, followed by
			// a "%" in size 18 rich text.
			text.text = (regist * 0.1f) + "<size=18>%</size>";
			// Maps the value into a chart volume. A value of 0 gives 0.1, 500 gives 0.55, and 1000
			// gives 1.0, so 1000 reaches the full chart. Negative values drop below 0.1.
			var currentVolume = 0.1f + (0.9f * regist * 0.001f);
			_raderChart.SetVolume(graphVolumeIndex, currentVolume);
			_raderChart.gameObject.Refresh();
		}
	}
}
