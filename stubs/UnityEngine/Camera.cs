// Stand-in for UnityEngine.Camera (Unity engine): a plain component; screen/world points are plain orthographic maths, its ray
// a perspective one through its position, rotation and field of view.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        // Half the height of the view in world units, as an orthographic camera of the default size.
        const float orthographicSize = 5f;

        // The enabled camera on the active object tagged "MainCamera", as in the engine.
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                if (go == null) return null;
                foreach (Camera c in go.GetComponents<Camera>())
                    if (c != null && c.enabled) return c;
                return null;
            }
        }

        float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
        Vector3 Origin { get { return transform == null ? Vector3.zero : transform.position; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - Origin;
            return new Vector3(d.x / (2f * orthographicSize * Aspect) + 0.5f, d.y / (2f * orthographicSize) + 0.5f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = Screen.width > 0 ? position.x / Screen.width : 0f;
            float vy = Screen.height > 0 ? position.y / Screen.height : 0f;
            Vector3 o = Origin;
            return new Vector3(o.x + (vx - 0.5f) * 2f * orthographicSize * Aspect, o.y + (vy - 0.5f) * 2f * orthographicSize, o.z + position.z);
        }

        // The ray from the camera's position through the screen point, as its rotation and field of view (vertical) aim it.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            Vector3 through = new Vector3((2f * position.x / Screen.width - 1f) * tan * Aspect, (2f * position.y / Screen.height - 1f) * tan, 1f);
            return new Ray(Origin, (transform == null ? Quaternion.identity : transform.rotation) * through);
        }
    }
}
