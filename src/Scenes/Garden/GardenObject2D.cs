using UnityEngine;

namespace Scenes.Garden
{
	/// <summary>
	/// Base for 2D views drawn over the garden; subclasses set their sorting order.
	/// </summary>
	public abstract class GardenObject2d : MonoBehaviour
	{
		/// <summary>
		/// 実行.
		/// </summary>
		public abstract void Execute();
		
		/// <summary>
		/// ソートオーダー設定.
		/// </summary>
		/// <param name="sortingOrder">Sorting order.</param>
		public abstract void SetSortingOrder(int sortingOrder);
	}
}
