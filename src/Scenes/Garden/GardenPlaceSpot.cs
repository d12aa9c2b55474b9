/*
 * Records the facing direction and GardenBuilding3d given to Init, plus a used flag that other
 * code sets and reads.
 */
using UnityEngine;

namespace Scenes.Garden
{
	/// <summary>
	/// Garden place spot.
	/// </summary>
	public class GardenPlaceSpot : MonoBehaviour {

		private GardenUnit3d.Direction _direction;
		private GardenBuilding3d _gb3d;
		private bool _used;

		public GardenUnit3d.Direction direction { get { return _direction; } }

		public GardenBuilding3d gb3d { get { return _gb3d; } }

		public bool used { get { return _used; } set { _used = value; } }

		public void Init(GardenUnit3d.Direction direction, GardenBuilding3d gardenBuilding3d)
		{
			_direction = direction;
			_gb3d = gardenBuilding3d;
		}
	}
}
