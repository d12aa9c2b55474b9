namespace Jalriren.Constant
{
	/// <summary>
	/// Sizes of the buff frames over the fighters: how many buff icons one page shows, as passed to
	/// UpperUnitInfo.InitBuffFrame.
	/// </summary>
	public static class BuffFrameType
	{
		// The boss's wider frame.
		public const int Len6 = 6;
	}
}
