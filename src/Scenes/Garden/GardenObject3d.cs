/*
 * Base for 3D garden objects. Initialize names the GameObject and sets its local position and
 * rotation, and subclasses supply Execute and the edge position. Subclasses may also override the
 * ceiling, wall and carpet flags, which default to false, and the layer level, which defaults to
 * 0.
 */
using UnityEngine;

namespace Scenes.Garden
{
	/// <summary>
	/// GardenObject3dのベースクラス(GardenObject3dBaseクラスのほうがよいかな)
	/// </summary>
	public abstract class GardenObject3d : MonoBehaviour
	{
		/// <summary>
		/// GardenObject初期化処理.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="position">Position.</param>
		/// <param name="rotation">Rotation.</param>
		public void Initialize(string name, Vector3 position, Quaternion rotation)
		{
			gameObject.name = name;
			transform.localPosition = position;
			transform.localRotation = rotation;
		}

		public virtual bool isCeiling { get { return false; } }

		public virtual bool isWall { get { return false; } }

		public virtual bool isCarpet { get { return false; } }

		public abstract void Execute();

		public abstract Vector3 GetEdgeLocalPos();

		public virtual int layerLevel { get { return 0; } }
	}
}
