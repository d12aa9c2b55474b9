/*
 * Scroll list typed for gift cells; adds nothing to TableViewController.
 */
using Jalriren.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class PresentBoxScrollView : TableViewController<PresentItemData>
	{
	}
}
