// Stand-in for Prime31's AbstractManager: the one game object that receives the plugins'
// answers from the device. The managers (GoogleIABManager) are its components and raise their
// events from it, so the object must outlive scene loads for the answers to keep arriving.
using UnityEngine;

namespace Prime31
{
	public class AbstractManager : MonoBehaviour
	{
		static GameObject managerGameObject;

		public static GameObject getPrime31ManagerGameObject() {
			if (managerGameObject == null) managerGameObject = new GameObject("prime31");
			return managerGameObject;
		}
	}
}
