/*
 * An empty MonoBehaviour with no fields, methods or event subscriptions.
 */
using UnityEngine;

namespace Prime31
{
	public class AppStoreKitEventListener : MonoBehaviour
	{
		
	}
}
