// Stand-in for UnityEngine.Physics and RaycastHit: ray and sphere queries over the enabled colliders of the active objects in the scene, and trigger enter / exit messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                GameObject go = collider.gameObject;
                if (collider.enabled && go != null && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                    yield return collider;
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        // The nearest collider the ray enters within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider collider in Colliders(layerMask))
            {
                float distance;
                Vector3 normal;
                if (collider.RaycastShape(ray, maxDistance, out distance, out normal) && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = collider };
                    found = true;
                }
            }
            return found;
        }

        // Every collider that has a point within radius of position.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider collider in Colliders(layerMask))
            {
                if ((collider.ClosestPointOnShape(position) - position).sqrMagnitude <= radius * radius)
                    result.Add(collider);
            }
            return result.ToArray();
        }
    }

    // Trigger messages: after each fixed step, a character controller (or a collider with a rigidbody) that has come
    // to overlap a trigger collider gets OnTriggerEnter with the trigger, and the trigger's object with it;
    // OnTriggerExit once they part.
    internal static class TriggerEvents
    {
        static readonly HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        internal static void Step()
        {
            List<Collider> triggers = new List<Collider>();
            List<Collider> movers = new List<Collider>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy)
                    continue;
                // Triggers never pair with each other here, and only a non-trigger with a
                // Rigidbody on its own object, or a CharacterController, can enter one. Unity also
                // fires between two triggers or with a static collider when either side has a
                // Rigidbody, and counts a Rigidbody on a parent object. Unity also sends
                // OnTriggerStay each step, which this stub never sends.
                if (collider.isTrigger)
                    triggers.Add(collider);
                else if (collider is CharacterController || collider.GetComponent<Rigidbody>() != null)
                    movers.Add(collider);
            }
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in triggers)
            {
                foreach (Collider mover in movers)
                {
                    if (mover.gameObject != trigger.gameObject && Overlap(trigger, mover))
                        touching.Add((trigger, mover));
                }
            }
            foreach ((Collider trigger, Collider mover) in touching)
            {
                if (!s_touching.Contains((trigger, mover)))
                    Send("OnTriggerEnter", trigger, mover);
            }
            foreach ((Collider trigger, Collider mover) in s_touching)
            {
                if (!touching.Contains((trigger, mover)) && trigger && mover)
                    Send("OnTriggerExit", trigger, mover);
            }
            s_touching.Clear();
            s_touching.UnionWith(touching);
        }

        // Two convex shapes overlap when projecting a point back and forth between them meets.
        static bool Overlap(Collider a, Collider b)
        {
            Vector3 p = b.ClosestPointOnShape(a.WorldCenter());
            for (int i = 0; i < 4; i++)
                p = b.ClosestPointOnShape(a.ClosestPointOnShape(p));
            return (a.ClosestPointOnShape(p) - p).sqrMagnitude <= 1e-4f;
        }

        static void Send(string message, Collider trigger, Collider mover)
        {
            foreach (MonoBehaviour behaviour in trigger.GetComponents<MonoBehaviour>())
                PlayerLoop.CallByName(behaviour, message, mover);
            foreach (MonoBehaviour behaviour in mover.GetComponents<MonoBehaviour>())
                PlayerLoop.CallByName(behaviour, message, trigger);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }
}
