/*
 * Moves the cube along the "demoRoute" spline over 4 seconds and back, forever, facing
 * optionalLookTarget.
 */
using UnityEngine;

public class PathTweenGUI : BaseDemoGUI
{
	public Transform cube;
	public Transform optionalLookTarget;

	// Use this for initialization
	void Start ()
	{
		GoSpline path = new GoSpline( "demoRoute" );
		_tween = Go.to( cube, 4f, new GoTweenConfig()
			.positionPath( path, true, GoLookAtType.TargetTransform, optionalLookTarget )
			.setIterations( -1, GoLoopType.PingPong ) );
	}
}
