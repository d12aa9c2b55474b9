// Stand-in for GoKit's enums: the ease curves, loop kinds, shake kinds and tween states that the
// client names.
public enum GoEaseType
{
	Linear,
	BackIn,
	BackOut,
	BounceOut,
	CircOut,
	CubicIn,
	CubicOut,
	ExpoIn,
	ExpoOut,
	QuartOut,
	QuintIn,
	QuintOut
}

/// How a tween with more than one iteration runs its next one.
public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}

/// What a shake moves.
public enum GoShakeType
{
	Position
}

public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}
