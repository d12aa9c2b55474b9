// Stand-in for UniRx's UniRx.Unit: the value of a stream whose items carry no data (a frame, a
// destroy, a timer's end).
namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default = new Unit();
	}
}
