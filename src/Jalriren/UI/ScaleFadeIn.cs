/*
 * On Awake, tweens the local scale from _fadeInSize up to the object's current scale over
 * _fadeInSec, so the object appears to grow in.
 */
using UnityEngine;

namespace Jalriren.UI
{
	public class ScaleFadeIn : MonoBehaviour {

		public float _fadeInSec = 0.2f;
		public Vector3 _fadeInSize = new Vector3(0.6f,0.6f,1f);

		void Awake () {
			ScaleFadeInTween();
		}

		GoTween ScaleFadeInTween(){
			var config = new GoTweenConfig ();
			config.vector3Prop ("localScale", _fadeInSize);
			var rt = this.transform as RectTransform;
			var from = Go.from( rt, _fadeInSec, config );
			return from;
		}
	}
}
