using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// Registers this device for the game's remote push notifications. No push service can be
    /// reached from here, so registering keeps only that the device asked to be registered.
    /// </summary>
    public class SnsPushNotifier : MonoBehaviour
    {
        public bool isRegistered { get; private set; }

        public void RegisterDevice()
        {
            isRegistered = true;
        }
    }
}
