namespace Jalriren.SceneController
{
	/// <summary>
	/// Entry points of the unit scene for the guides that send the player there to power a unit
	/// up; UnitSceneController.Load(sortType) opens the scene on the power-up tab each one names.
	/// </summary>
	public static class UnitController
	{
		/// <summary>
		/// Each value is the unit scene's openTab code: 1 level-up, 2 enhancement, 3 gift.
		/// </summary>
		public enum SortType
		{
			COMPOSITION = 1,
			DATE = 2,
			EVOLUTION = 3,
		}
	}
}
