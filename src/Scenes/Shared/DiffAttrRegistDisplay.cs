/*
 * Shows how each of six attribute resistances changes between two statuses. For each attribute it
 * writes a magnitude text, a sign label and a colored background. `SetData` writes those texts.
 * `GetAttrRegistKindToDiffValue` later parses them back into signed raw values, so the two methods
 * must agree on the text format. `ShowObject` and `InactiveAllDiffText` toggle each value text's
 * parent object.
 */
using Jalriren.StaticValue;
using Jalriren.VO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared
{
	public class DiffAttrRegistDisplay : MonoBehaviour
	{
		[SerializeField] Text _physic;
		[SerializeField] Text _fire;
		[SerializeField] Text _water;
		[SerializeField] Text _wind;
		[SerializeField] Text _light;
		[SerializeField] Text _dark;

		public void SetData(StatusVO oldStatusVO, StatusVO newStatusvO)
		{
			// Each difference is new minus old, using the same six fields in the same order as
			// `AttrRegistDisplay`.
			SetDiffStatusText(_physic, (newStatusvO.resistance_attr1 - oldStatusVO.resistance_attr1));
			SetDiffStatusText(_fire, (newStatusvO.resistance_attr10 - oldStatusVO.resistance_attr10));
			SetDiffStatusText(_water, (newStatusvO.resistance_attr11 - oldStatusVO.resistance_attr11));
			SetDiffStatusText(_wind, (newStatusvO.resistance_attr12 - oldStatusVO.resistance_attr12));
			SetDiffStatusText(_light, (newStatusvO.resistance_attr20 - oldStatusVO.resistance_attr20));
			SetDiffStatusText(_dark, (newStatusvO.resistance_attr21 - oldStatusVO.resistance_attr21));
		}

		void SetDiffStatusText(Text text, int attrDiff)
		{
			// Only the magnitude is shown, in percent: a difference of -35 shows "3.5", and 0
			// shows "0".
			text.text = Mathf.Abs(attrDiff * 0.1f).ToString();

			// The value text's parent must hold an `Image` for the background, and its first child
			// must be the sign `Text`.
			var trans = text.transform.parent;

			trans.GetComponent<Image>().color = (attrDiff < 0) ? UIStaticValues.DOWN_STATUS_BG_COLOR : UIStaticValues.UP_STATUS_BG_COLOR;
			// Zero counts as an increase: it gets "+" and the up color.
			trans.GetChild(0).GetComponent<Text>().text = (attrDiff < 0) ? "-" : "+";
		}

		public void ShowObject(StatusVO.ATTR_REGIST_KIND attrRegistKind)
		{
			var registText = GetAttrRegistText(attrRegistKind);
			
			if (registText != null)
			{
				registText.transform.parent.gameObject.SetActive(true);
			}
		}

		public Dictionary<StatusVO.ATTR_REGIST_KIND, int> GetAttrRegistKindToDiffValue()
		{
			var attrRegistKindToDiffValue = new Dictionary<StatusVO.ATTR_REGIST_KIND, int>();
			
			foreach (var statusKind in System.Enum.GetValues(typeof(StatusVO.ATTR_REGIST_KIND)))
			{
				var registText = GetAttrRegistText((StatusVO.ATTR_REGIST_KIND)statusKind);
				var registTextParent = registText.transform.parent;

				// A "0" text means no change, so that kind gets no entry.
				if (registText != null && registText.text != "0")
				{
					if(registTextParent.GetChild(0).GetComponent<Text>().text=="+")
					{
						// Reverses the display step: "3.5" with a "+" sign gives 35, and with "-"
						// gives -35.
						attrRegistKindToDiffValue.Add((StatusVO.ATTR_REGIST_KIND)statusKind, (int)(float.Parse(registText.text) * 10));
					}
					else
					{
						attrRegistKindToDiffValue.Add((StatusVO.ATTR_REGIST_KIND)statusKind, (int)(float.Parse(registText.text) * -10));
					}
				}
			}

			return attrRegistKindToDiffValue;
		}

		Text GetAttrRegistText(StatusVO.ATTR_REGIST_KIND statusKind)
		{
			// Any kind without a case returns null.
			switch (statusKind)
			{
				case StatusVO.ATTR_REGIST_KIND.PHYSICAL:
					return _physic;
				case StatusVO.ATTR_REGIST_KIND.FIRE:
					return _fire;
				case StatusVO.ATTR_REGIST_KIND.WATER:
					return _water;
				case StatusVO.ATTR_REGIST_KIND.WIND:
					return _wind;
				case StatusVO.ATTR_REGIST_KIND.LIGHT:
					return _light;
				case StatusVO.ATTR_REGIST_KIND.DARK:
					return _dark;
				default:
					return null;
			}
		}

		public void InactiveAllDiffText()
		{
			foreach (var statusKind in System.Enum.GetValues(typeof(StatusVO.ATTR_REGIST_KIND)))
			{
				var registText = GetAttrRegistText((StatusVO.ATTR_REGIST_KIND)statusKind);

				if (registText != null)
				{
					registText.transform.parent.gameObject.SetActive(false);
				}
			}
		}
	}
}
