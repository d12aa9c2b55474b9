/*
 * Plays a squash-and-stretch entrance. Play sets the scale to zero, then chains three scale tweens
 * of a third of the duration each: wide, then tall, then normal.
 */
using UnityEngine;

namespace Jalriren.UI
{
	/// <summary>
	/// ぷにぷに移動演出
	/// </summary>
	public class PunipuniMove : MonoBehaviour
	{
		public void Play (float duration)
		{
			this.transform.localScale = Vector2.zero;
			GoTweenChain chainTween = new GoTweenChain();
			chainTween.append(this.transform.scaleTo(duration*0.33f,new Vector3(2,0.5f,1),GoEaseType.QuintOut));
			chainTween.append(this.transform.scaleTo(duration*0.33f,new Vector3(0.5f,2,1),GoEaseType.Linear));
			chainTween.append(this.transform.scaleTo(duration*0.33f,new Vector3(1,1,1),GoEaseType.Linear));
            chainTween.setOnCompleteHandler(t => { t.destroy(); });
            chainTween.play();
		}
	}
}
