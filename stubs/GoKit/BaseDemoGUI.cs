// Stand-in for GoKit's demo base BaseDemoGUI: the behaviour its demo scenes derive from, holding
// the tween the demo builds.
using UnityEngine;

public class BaseDemoGUI : MonoBehaviour
{
	protected AbstractGoTween _tween;
}
