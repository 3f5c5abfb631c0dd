// Stand-in for UnityEngine.Physics (Unity engine): raycasts hit the enabled box colliders of the active objects (in their
// objects' frames: positions and scales), nearest first; nothing else moves or collides.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            RaycastHit[] hits = RaycastAll(ray, float.PositiveInfinity);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            List<(float distance, RaycastHit hit)> hits = new List<(float, RaycastHit)>();
            foreach (GameObject go in GameObject.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    float distance;
                    if (!box.enabled || !Enters(box, ray, out distance) || distance > maxDistance) continue;
                    hits.Add((distance, new RaycastHit { collider = box, point = ray.origin + distance * ray.direction }));
                }
            }
            // Nearest first; of hits as near, the earlier object in the scene (a stable sort).
            return hits.OrderBy(h => h.distance).Select(h => h.hit).ToArray();
        }

        // Whether the ray enters the box, and how far along it: the box's three slabs in the collider's frame.
        static bool Enters(BoxCollider box, Ray ray, out float distance)
        {
            Transform t = box.transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            float[] from = { o.x - box.center.x, o.y - box.center.y, o.z - box.center.z }, along = { d.x, d.y, d.z };
            float[] half = { box.size.x / 2f, box.size.y / 2f, box.size.z / 2f };
            distance = 0f;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (along[i] == 0f)
                {
                    if (System.Math.Abs(from[i]) > half[i]) return false;
                    continue;
                }
                float a = (-half[i] - from[i]) / along[i], b = (half[i] - from[i]) / along[i];
                distance = System.Math.Max(distance, System.Math.Min(a, b));
                exit = System.Math.Min(exit, System.Math.Max(a, b));
            }
            return distance <= exit;
        }
    }
}
