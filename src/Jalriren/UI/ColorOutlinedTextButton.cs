/*
 * A Button that darkens the Outline on its descendant named "Text" to UIStaticValues.DARK_COLOR
 * when made non-interactable, and restores the colour read when the outline was first looked up.
 */
using UnityEngine;
using Jalriren.StaticValue;
using UnityEngine.UI;

namespace Jalriren.UI
{
	public class ColorOutlinedTextButton : Button {

		Outline _outline;
		private Outline outline{
			get {
				if (_outline == null) {
					var textObj = transform.FindDeep ("Text");
					_outline = textObj.GetComponent<Outline> ();
					_outlineColor = _outline.effectColor;
				}
				return _outline;
			}
		}
		Color _outlineColor;

		/// <summary>
		/// This hides rather than overrides the base property, so the outline changes only when the
		/// setter is called through this type.
		/// </summary>
		public new bool interactable
		{
			set
			{
				base.interactable = value;
				if(value){
					outline.effectColor = _outlineColor;
				}
				else{
					outline.effectColor = UIStaticValues.DARK_COLOR;
				}
			}   
		}
	}
}
