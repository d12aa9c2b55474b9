/*
 * Tweens the cube to (9, 4, 0) and its material to green over 4 seconds, then back, without end.
 */
using UnityEngine;

public class SimpleTween : BaseDemoGUI
{
	public Transform cube;

	// Use this for initialization
	void Start ()
	{
		_tween = Go.to( cube, 4f, new GoTweenConfig()
			.position( new Vector3( 9f, 4, 0 ) )
			.materialColor( Color.green )
			.setIterations( -1, GoLoopType.PingPong ) );
	}
}
