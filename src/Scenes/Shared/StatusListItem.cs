/*
 * Formats one status line, made of a label, a full-width sign and the magnitude, plus an optional
 * badge showing how much the value changed.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.StaticValue;

namespace Scenes.Shared
{
	public class StatusListItem : MonoBehaviour
	{
		[SerializeField] private Text _text;
		[SerializeField, Header("Null ok")] private Text _diffText;

		public void SetStatus( StatusVO.KIND statusKind, int value, int diff )
		{
			// The sign comes from value, so a value of -35 on a ratio kind reads as the label, "ー"
			// and 3.5%.
			var label = StatusVO.GetStatusLabel(statusKind) + ( value < 0 ? "ー" : "＋");
		
			var percentage = false;
			if (StatusVO.RATIO_STATUS_KIND.Contains(statusKind))
			{
				_text.text = label + Mathf.Abs(value) * 0.1f + "%";
				percentage = true;
			}
			else
			{
				_text.text = label + Mathf.Abs(value);
			}

			if (_diffText != null)
			{
				SetDiffText(diff, percentage);
			}
		}

		/// <summary>
		/// Attribute resistances are always ratios, so both the value and the badge use the
		/// tenths-of-a-percent scale.
		/// </summary>
		public void SetAttrRegist(StatusVO.ATTR_REGIST_KIND attrRegistKind, int value, int diff)
		{
			var label = StatusVO.GetAttrRegistStatusLabel(attrRegistKind) + (value < 0 ? "ー" : "＋");
			_text.text = label + Mathf.Abs(value * 0.1f) + "%";
			if (_diffText != null)
			{
				SetDiffText(diff, true);
			}
		}

		public void SetLabel(string label)
		{
			_text.text = label;
			if (_diffText != null)
			{
				_diffText.transform.parent.gameObject.SetActive(false);
			}
		}

		private void SetDiffText(int diff, bool percentage)
		{
			var content = _diffText.transform.parent;

			// A zero difference hides the badge instead of showing zero, so the <= test below only
			// ever sees negative values.
			if (diff == 0)
			{
				_diffText.transform.parent.gameObject.SetActive(false);
				return;
			}

			if (!percentage)
			{
				_diffText.text = Mathf.Abs(diff).ToString();
			}
			else
			{
				_diffText.text = (Mathf.Abs(diff * 0.1f)).ToString();
			}

			content.gameObject.SetActive(true);
			content.GetComponent<Image>().color = diff <= 0 ? UIStaticValues.DOWN_STATUS_BG_COLOR : UIStaticValues.UP_STATUS_BG_COLOR;
			content.GetChild(0).GetComponent<Text>().text = diff < 0 ? "ー" : "＋";
		}
	}
}
