// Stand-in for the game engine's Camera and GeometryUtility: perspective maths only (screen and
// world points, frustum corners and planes), no rendering.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left, Right, Mono }

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public RenderTexture targetTexture;
        [System.NonSerialized] internal int m_renders;

        public static Camera main => allCameras.FirstOrDefault(c => c.tag == "MainCamera");

        public static Camera[] allCameras
            => Scene.AllComponents().OfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();

        /// <summary>
        /// Read-only here and always worked out from the whole screen, whereas Unity's aspect can
        /// also be set and otherwise follows the camera's pixel rect.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);

        /// <summary>Half the view's height at a depth in front of the camera.</summary>
        internal float HalfHeight(float depth) => depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z), w = h * aspect;
            return new Vector3((local.x / w + 1) * 0.5f * Screen.width, (local.y / h + 1) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z), w = h * aspect;
            var local = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>Corners of the view at depth z in camera space: bottom-left, top-left,
        /// top-right, bottom-right.</summary>
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] corners)
        {
            // The eye argument is ignored, so Left and Right give the same corners as Mono; Unity
            // would use that eye's stereo projection.
            float h = HalfHeight(z), w = h * aspect;
            float x0 = (viewport.x * 2 - 1) * w, x1 = ((viewport.x + viewport.width) * 2 - 1) * w;
            float y0 = (viewport.y * 2 - 1) * h, y1 = ((viewport.y + viewport.height) * 2 - 1) * h;
            corners[0] = new Vector3(x0, y0, z);
            corners[1] = new Vector3(x0, y1, z);
            corners[2] = new Vector3(x1, y1, z);
            corners[3] = new Vector3(x1, y0, z);
        }

        public void Render()
        {
            // Draws nothing: this stub only counts calls and marks the target texture as rendered,
            // where Unity renders the view into that texture.
            m_renders++;
            if (targetTexture != null) targetTexture.m_rendered = true;
        }
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near and far planes, normals pointing inwards.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var t = camera.transform;
            var corners = new Vector3[4];
            camera.CalculateFrustumCorners(new Rect(0, 0, 1, 1), 1f, Camera.MonoOrStereoscopicEye.Mono, corners);
            var world = corners.Select(c => t.position + t.rotation * c).ToArray();
            var eye = t.position;
            var forward = t.forward;
            var center = eye + forward * ((camera.nearClipPlane + camera.farClipPlane) * 0.5f);
            Plane Side(Vector3 a, Vector3 b)
            {
                var n = Vector3.Cross(a - eye, b - eye).normalized;
                if (Vector3.Dot(n, center - eye) < 0) n = -n;
                return new Plane(n, eye);
            }
            return new[]
            {
                Side(world[0], world[1]), Side(world[2], world[3]), Side(world[3], world[0]), Side(world[1], world[2]),
                new Plane(forward, eye + forward * camera.nearClipPlane), new Plane(-forward, eye + forward * camera.farClipPlane),
            };
        }

        /// <summary>False when the box lies wholly behind any one plane.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                var e = bounds.extents;
                float r = e.x * Mathf.Abs(p.normal.x) + e.y * Mathf.Abs(p.normal.y) + e.z * Mathf.Abs(p.normal.z);
                if (p.GetDistanceToPoint(bounds.center) < -r) return false;
            }
            return true;
        }
    }
}
