// Stand-in for Live2D Cubism's renderers (Live2D.Cubism.Rendering: CubismRenderController,
// CubismRenderer): nothing is drawn; the controller holds the opacity and sorting set on it, and
// its renderers are the CubismRenderer components of the model's objects, each holding its
// material.
using UnityEngine;

namespace Live2D.Cubism.Rendering
{
	public class CubismRenderController : MonoBehaviour
	{
		public float Opacity { get; set; } = 1f;
		public string SortingLayer { get; set; } = "Default";
		public int SortingOrder { get; set; }

		public CubismRenderer[] Renderers {
			get { return GetComponentsInChildren<CubismRenderer>(); }
		}
	}

	public class CubismRenderer : MonoBehaviour
	{
		public Material Material { get; set; }
	}
}
