// Stand-in for the camera rig (Cinemachine): after each frame's updates the virtual camera places
// the main camera so that its Follow target stands at (m_ScreenX, m_ScreenY) of the view,
// m_CameraDistance in front of it. No damping, no confiner.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineComponentBase { }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_ScreenX = 0.5f;
        public float m_ScreenY = 0.5f;
        public float m_DeadZoneHeight;
        public float m_CameraDistance = 10f;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
        private readonly CinemachineFramingTransposer m_transposer = new CinemachineFramingTransposer();

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => m_transposer as T;

        private void OnEnable() => Scene.AfterLateUpdate += Place;
        private void OnDisable() => Scene.AfterLateUpdate -= Place;

        private void Place()
        {
            var camera = Camera.main;
            if (camera == null || !Follow) return;
            float d = m_transposer.m_CameraDistance;
            float halfHeight = camera.HalfHeight(d), halfWidth = halfHeight * camera.aspect;
            var target = Follow.position;
            var position = new Vector3(target.x - (m_transposer.m_ScreenX * 2 - 1) * halfWidth,
                target.y - (m_transposer.m_ScreenY * 2 - 1) * halfHeight, target.z - d);
            transform.position = position;
            camera.transform.position = position;
        }
    }
}
