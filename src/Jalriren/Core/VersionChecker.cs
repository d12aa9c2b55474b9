using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// The version of the running app, which the title screen shows and the access point and
    /// payment checks send: the application's version and the build number set on the component.
    /// </summary>
    public class VersionChecker : MonoBehaviour
    {
        [SerializeField] private string _buildNumber = "";

        public string GetVersion()
        {
            return Application.version;
        }

        public string GetBuildNumber()
        {
            return _buildNumber;
        }
    }
}
