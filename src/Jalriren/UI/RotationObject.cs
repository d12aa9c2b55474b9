/*
 * Spins the object about its Z axis each frame, scaled by frame time so the rate is in degrees per
 * second.
 */
using UnityEngine;

namespace Jalriren.UI
{
    /// <summary>
    /// 物体を回します
    /// </summary>
    public class RotationObject : MonoBehaviour
    {
        [SerializeField]
        float _rotationDegreePerSec = 90;

        void Update()
        {
            this.transform.Rotate(new Vector3(0, 0, _rotationDegreePerSec * Time.deltaTime));
        }
    }
}
