// Stand-in for the Unity engine, not Unity itself: plain frame-stepped physics (box colliders,
// trigger messages, raycasts, rigidbodies without gravity or collision response), navigation
// agents that walk straight to their destination, and a pinhole camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// An axis-aligned box of size around the object's position.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal Vector3 min => transform.position - size / 2f;

        internal Vector3 max => transform.position + size / 2f;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public enum ForceMode
    {
        Force,
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Unity divides both modes by the rigidbody's mass, and Force mode also scales by the
            // physics step; this stub has no mass, so every body acts as if its mass were 1.
            velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider, BoxCollider)> _pairs = new HashSet<(BoxCollider, BoxCollider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, ~4, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            bool found = false;
            if (d == Vector3.zero)
            {
                return false;
            }
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if ((layerMask & 1 << box.gameObject.layer) == 0 || box.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                {
                    continue;
                }
                Vector3 min = box.min;
                Vector3 max = box.max;
                float enter = 0f;
                float exit = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    inside &= origin[i] > min[i] && origin[i] < max[i];
                    float t1 = (min[i] - origin[i]) / d[i];
                    float t2 = (max[i] - origin[i]) / d[i];
                    enter = Math.Max(enter, float.IsNaN(t1) ? 0f : Math.Min(t1, t2));
                    exit = Math.Min(exit, float.IsNaN(t1) ? float.PositiveInfinity : Math.Max(t1, t2));
                }
                if (!inside && enter <= exit && enter <= maxDistance)
                {
                    maxDistance = enter;
                    hitInfo = new RaycastHit { collider = box, distance = enter, point = origin + d * enter };
                    found = true;
                }
            }
            return found;
        }

        private static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 aMin = a.min;
            Vector3 aMax = a.max;
            Vector3 bMin = b.min;
            Vector3 bMax = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (aMin[i] >= bMax[i] || bMin[i] >= aMax[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Moves bodies and agents, then sends trigger messages for pairs that start or stop
        /// overlapping; a pair with a destroyed or deactivated side is dropped without a message.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (GameObject g in Engine.Active().ToList())
            {
                Rigidbody body = g.GetComponent<Rigidbody>();
                if (body != null)
                {
                    g.transform.position += body.velocity * deltaTime;
                }
                g.GetComponent<UnityEngine.AI.NavMeshAgent>()?.Step(deltaTime);
            }
            BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    // Unity sends trigger messages only when at least one of the two colliders has
                    // a Rigidbody; this stub pairs any two boxes where one is a trigger, with or
                    // without a body.
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && Overlap(boxes[i], boxes[j]))
                    {
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach (var pair in now.Where(p => !_pairs.Contains(p)).ToList())
            {
                Message(pair, "OnTriggerEnter");
            }
            foreach (var pair in _pairs.Where(p => !now.Contains(p) && boxes.Contains(p.Item1) && boxes.Contains(p.Item2)).ToList())
            {
                Message(pair, "OnTriggerExit");
            }
            _pairs.Clear();
            _pairs.UnionWith(now);
        }

        private static void Message((BoxCollider, BoxCollider) pair, string message)
        {
            foreach (MonoBehaviour b in pair.Item1.gameObject.GetComponents<MonoBehaviour>())
            {
                Engine.Send(b, message, pair.Item2);
            }
            foreach (MonoBehaviour b in pair.Item2.gameObject.GetComponents<MonoBehaviour>())
            {
                Engine.Send(b, message, pair.Item1);
            }
        }
    }

    /// <summary>
    /// A pinhole camera looking along its transform's forward with a 60 degree vertical view.
    /// </summary>
    public class Camera : Behaviour
    {
        private static readonly float _tan = (float)Math.Tan(Math.PI / 6);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float half = Screen.height / 2f;
            var local = new Vector3((pos.x - Screen.width / 2f) / half * _tan, (pos.y - half) / half * _tan, 1f);
            // Unity starts this ray on the camera's near clip plane; this stub starts it at the
            // camera's position.
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = Screen.height / 2f;
            float scale = half / (_tan * local.z);
            return new Vector3(Screen.width / 2f + local.x * scale, half + local.y * scale, local.z);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        private Vector3 _destination;
        private bool _hasPath;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }

        internal void Step(float deltaTime)
        {
            Vector3 way = _destination - transform.position;
            if (_hasPath && !isStopped)
            {
                // Unity's agent speeds up and slows down by its acceleration; this stub moves at
                // full speed from the first step and snaps onto the destination once it is within
                // one step of it.
                transform.position = way.magnitude <= speed * deltaTime ? _destination : transform.position + way.normalized * speed * deltaTime;
            }
        }
    }
}
