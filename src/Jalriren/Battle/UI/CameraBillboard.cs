/*
 * Each frame, turns this object to match the camera's rotation, using the main camera when none is
 * assigned. It can optionally pin the object just past the camera's near clip plane.
 */
using UnityEngine;

namespace Jalriren.Battle.UI
{
	public class CameraBillboard : MonoBehaviour {
		public Camera m_Camera;
		public bool PositionInFrontOfCamera;
		public float Offset = 0.001f;

		void Awake()
		{
			if(m_Camera == null)
			{
				m_Camera = Camera.main;
			}
		}

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update ()
		{
			if (PositionInFrontOfCamera)
			{
				Vector3 camFwd = m_Camera.transform.forward;
				camFwd.Normalize();
				
				transform.position = m_Camera.transform.position + camFwd * (m_Camera.nearClipPlane + Offset);
			}
			
			// LookAt points forward opposite the camera's forward, with the camera's up. The 180°
			// turn then aligns forward with the camera's view direction.
			transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back, m_Camera.transform.rotation * Vector3.up);
			transform.Rotate(0, 180, 0);
		}
	}
}
