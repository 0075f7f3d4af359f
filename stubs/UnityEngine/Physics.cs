// Stand-in for Unity's Physics (engine not available here): plain shapes, gravity, contacts, triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        const float ContactOffset = 0.01f;

        // The pass of the step in which the colliders' world poses are taken once (0 outside it).
        internal static int s_Pass;
        static int s_Passes;

        // Pairs touching at the last step: true for a trigger pair, false for a collision pair.
        static Dictionary<(Collider, Collider), bool> s_Pairs = new Dictionary<(Collider, Collider), bool>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>Nearest hit among the enabled colliders (triggers too, as Unity's default) of active objects in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Live())
            {
                RaycastHit hit;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        static List<Collider> Live()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (null != c && c.enabled && c.gameObject.activeInHierarchy)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        /// <summary>
        /// One fixed step: moves the rigidbodies, pushes moving bodies out of solid colliders, then sends
        /// OnTrigger*/OnCollision* to both objects of each touching pair in which one side has a Rigidbody.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (null != rb && rb.gameObject.activeInHierarchy)
                {
                    rb.Integrate(deltaTime, gravity);
                }
            }

            s_Pass = ++s_Passes;
            List<Collider> all = Live();
            int n = all.Count;
            Rigidbody[] bodies = new Rigidbody[n];
            Bounds[] box = new Bounds[n], near = new Bounds[n];
            for (int i = 0; i < n; i++)
            {
                // A live collider's parents are all active: its body is looked up without checking each again.
                bodies[i] = all[i].m_Body = all[i].gameObject.GetComponentInParent<Rigidbody>(true);
                // Bounds taken once a step, and widened by the contact offset, so far pairs are skipped cheaply.
                box[i] = near[i] = all[i].bounds;
                near[i].Expand(ContactOffset * 2f);
            }

            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < n; i++)
            {
                if (null == bodies[i])
                {
                    continue;
                }
                Collider a = all[i];
                for (int j = 0; j < n; j++)
                {
                    Collider b = all[j];
                    if (j == i || bodies[j] == bodies[i] || (null != bodies[j] && j < i) || !near[i].Intersects(near[j]))
                    {
                        continue;
                    }
                    Vector3 normal;
                    float depth;
                    if (!Touch(a, b, out normal, out depth, box[i], box[j]))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger)
                    {
                        bool aMoves = !bodies[i].isKinematic, bMoves = null != bodies[j] && !bodies[j].isKinematic;
                        if (!aMoves && !bMoves)
                        {
                            continue;
                        }
                        float share = aMoves && bMoves ? 0.5f : 1f;
                        if (aMoves)
                        {
                            bodies[i].Resolve(normal, depth * share);
                        }
                        if (bMoves)
                        {
                            bodies[j].Resolve(-normal, depth * share);
                        }
                        // The pushed bodies' colliders have moved: their bounds are taken again.
                        for (int k = 0; k < n; k++)
                        {
                            if (null != bodies[k] && ((aMoves && bodies[k] == bodies[i]) || (bMoves && bodies[k] == bodies[j])))
                            {
                                all[k].m_Pass = 0;
                                box[k] = near[k] = all[k].bounds;
                                near[k].Expand(ContactOffset * 2f);
                            }
                        }
                    }
                    (Collider, Collider) key = s_Pairs.ContainsKey((b, a)) ? (b, a) : (a, b);
                    now[key] = trigger;
                }
            }

            s_Pass = 0;
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (null != rb)
                {
                    rb.UpdateSleep();
                }
            }

            Dictionary<(Collider, Collider), bool> before = s_Pairs;
            s_Pairs = now;
            foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
            {
                bool was;
                bool stays = before.TryGetValue(pair.Key, out was) && was == pair.Value;
                Send(pair.Key.Item1, pair.Key.Item2, pair.Value, stays ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<(Collider, Collider), bool> pair in before)
            {
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                // Colliders destroyed, disabled or deactivated leave silently, as in Unity.
                if (!now.ContainsKey(pair.Key) && IsLive(a) && IsLive(b))
                {
                    Send(a, b, pair.Value, "Exit");
                }
            }
        }

        static bool IsLive(Collider c)
        {
            return null != c && c.enabled && c.gameObject.activeInHierarchy;
        }

        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            Notify(a, b, trigger, phase);
            Notify(b, a, trigger, phase);
        }

        /// <summary>Sends to the collider's object and, when different, to its Rigidbody's object.</summary>
        static void Notify(Collider self, Collider other, bool trigger, string phase)
        {
            if (null == self || null == other)
            {
                return;
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object arg = trigger ? (object)other : new Collision(self, other);
            GameObject go = self.gameObject;
            Rigidbody rb = self.m_Body;
            try
            {
                go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
                if (null != rb && rb.gameObject != go && null != other)
                {
                    rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Whether two colliders touch (within Unity's default contact offset, so a body resting on
        /// another keeps its contact); normal points from b towards a, depth is how far a is inside.
        /// </summary>
        static bool Touch(Collider a, Collider b, out Vector3 normal, out float depth, Bounds ba, Bounds bb)
        {
            normal = Vector3.up;
            depth = 0f;
            Bounds near = bb;
            near.Expand(ContactOffset * 2f);
            if (!ba.Intersects(near))
            {
                return false;
            }
            if (a.IsSphere || b.IsSphere)
            {
                Collider s = a.IsSphere ? a : b, o = a.IsSphere ? b : a;
                Vector3 c = s.WorldCenter, p = o.IsSphere ? o.WorldCenter : o.ClosestPoint(c);
                float r = s.WorldRadius + (o.IsSphere ? o.WorldRadius : 0f), d = Vector3.Distance(c, p);
                if (d >= r + ContactOffset)
                {
                    return false;
                }
                if (d > 1e-5f)
                {
                    normal = (c - p) / d;
                    depth = r - d;
                    if (s != a)
                    {
                        normal = -normal;
                    }
                    return true;
                }
            }
            // Boxes (and a sphere centred inside a box): the smallest push that separates the bounds.
            Vector3 overlap = Vector3.Min(ba.max, bb.max) - Vector3.Max(ba.min, bb.min);
            if (overlap.x <= -ContactOffset || overlap.y <= -ContactOffset || overlap.z <= -ContactOffset)
            {
                return false;
            }
            int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
            normal = Vector3.zero;
            normal[axis] = ba.center[axis] >= bb.center[axis] ? 1f : -1f;
            depth = overlap[axis];
            return true;
        }
    }
}
