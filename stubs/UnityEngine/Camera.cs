// Stand-in for Unity's engine (UnityEngine.dll): Camera, orthographic.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public float aspect => Screen.height == 0 ? 1 : (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float x = (p.x / Screen.width * 2 - 1) * orthographicSize * aspect;
            float y = (p.y / Screen.height * 2 - 1) * orthographicSize;
            return transform.position + transform.right * x + transform.up * y + transform.forward * p.z;
        }

        /// <summary>Screen pixels, and the distance in front of the camera as z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            float x = Vector3.Dot(d, transform.right) / (orthographicSize * aspect), y = Vector3.Dot(d, transform.up) / orthographicSize;
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, Vector3.Dot(d, transform.forward));
        }

        /// <summary>Whether a box of this size around the point is inside the view, in front of the camera.</summary>
        internal bool Sees(Vector3 point, Vector3 size)
        {
            var d = point - transform.position;
            float halfW = orthographicSize * aspect + System.Math.Abs(size.x) / 2, halfH = orthographicSize + System.Math.Abs(size.y) / 2;
            return Vector3.Dot(d, transform.forward) >= 0 && System.Math.Abs(Vector3.Dot(d, transform.right)) <= halfW && System.Math.Abs(Vector3.Dot(d, transform.up)) <= halfH;
        }
    }
}
