/*
 * SCTL dialog; cancel closes it and disposal destroys its object.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;

namespace Scenes.Shared
{
	public class SCTLWindow : DialogBase
	{
		public void OnClickCancelButton()
		{
			Close();
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
