// Stand-in for Live2D Cubism's look-at (Live2D.Cubism.Framework.LookAt: CubismLookController,
// CubismLookTargetBehaviour): nothing is drawn, so no parameter of the model is turned; the
// controller holds the target the model looks at.
using UnityEngine;

namespace Live2D.Cubism.Framework.LookAt
{
	public class CubismLookController : MonoBehaviour
	{
		public GameObject Target { get; set; }

		/// Re-reads the model's look parameters; the stand-in's models have none to read.
		public void Refresh() {
		}
	}

	/// Marks an object as one a CubismLookController can look at.
	public class CubismLookTargetBehaviour : MonoBehaviour
	{
	}
}
