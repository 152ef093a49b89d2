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
    }
}
