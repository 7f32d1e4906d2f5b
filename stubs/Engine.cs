// Stand-in of the Unity engine, not Unity: the frame loop, messages, coroutines, physics and scene
// loading that the game's scripts rely on (shared/ENGINE.md). Engine holds the host's hooks: run a
// frame, register a scene builder, load a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator steps; public double wake; public int frame; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<(Object target, double at)> destroys = new List<(Object, double)>();
        static HashSet<GameObject> awake = new HashSet<GameObject>();
        static HashSet<Behaviour> started = new HashSet<Behaviour>();
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        internal static int pendingScene = -1;
        static int frame;
        /// <summary>
        /// Time advances a fixed 0.02 s per frame, whatever the real time. Unity's clock follows
        /// real time and runs FixedUpdate zero or more times per frame.
        /// </summary>
        internal static double time => frame / 50.0;

        public static void Frame()
        {
            frame++;
            foreach (MonoBehaviour b in Scripts()) Run(b, null);
            foreach (MonoBehaviour b in Scripts()) Run(b, "FixedUpdate");
            Physics();
            foreach (MonoBehaviour b in Scripts()) Run(b, "Update");
            foreach (Routine r in routines.ToList())
                if (routines.Contains(r) && frame > r.frame && time >= r.wake - 1e-4) Step(r);
            foreach (var d in destroys.Where(d => d.at <= time + 1e-4).ToList())
            {
                destroys.Remove(d);
                Kill(d.target);
            }
            if (pendingScene >= 0) Load(pendingScene);
        }

        public static void Load(int index)
        {
            foreach (GameObject g in objects.ToList()) Kill(g);
            routines.Clear();
            destroys.Clear();
            touching.Clear();
            awake.Clear();
            started.Clear();
            pendingScene = -1;
            loading = true;
            Scenes[index]();
            loading = false;
            foreach (GameObject g in objects.ToList())
                if (g.activeInHierarchy && !awake.Contains(g)) Enable(g);
            Console.WriteLine("Loaded scene " + index);
        }

        static List<MonoBehaviour> Scripts() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Run(MonoBehaviour b, string message)
        {
            if (!b || !b.isActiveAndEnabled) return;
            if (started.Add(b)) Send(b, "Start");
            if (message != null && b.isActiveAndEnabled) Send(b, message);
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            if (!methods.TryGetValue((c.GetType(), message), out MethodInfo m))
                methods[(c.GetType(), message)] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
        }

        internal static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));

        // Awake once, at the first activation; OnEnable at every activation.
        internal static void Enable(GameObject g)
        {
            bool first = awake.Add(g);
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (first) Send(b, "Awake");
                if (b.enabled) Send(b, "OnEnable");
            }
        }

        internal static void Activated(GameObject g, bool on)
        {
            foreach (GameObject t in Tree(g).ToList())
                if (!on) routines.RemoveAll(r => r.owner.gameObject == t);
                else if (t.activeInHierarchy) Enable(t);
        }

        internal static void StartRoutine(MonoBehaviour owner, string name, object[] args)
        {
            MethodInfo m = owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var r = new Routine { owner = owner, name = name, steps = (IEnumerator)m.Invoke(owner, args) };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            try
            {
                if (r.steps.MoveNext())
                {
                    // Only WaitForSeconds delays a routine. Any other yielded value, even a nested
                    // coroutine, resumes it next frame, whereas Unity waits for that coroutine or
                    // condition.
                    r.wake = time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
                    return;
                }
            }
            catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message); }
            routines.Remove(r);
        }

        static void Kill(Object target)
        {
            if (target is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)target;
            g.transform.parent?.children.Remove(g.transform);
            foreach (GameObject t in Tree(g).ToList())
            {
                t.destroyed = true;
                t.components.ForEach(k => k.destroyed = true);
                objects.Remove(t);
                routines.RemoveAll(r => r.owner.gameObject == t);
            }
        }

        static bool Live(SphereCollider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        internal static List<SphereCollider> Colliders() =>
            objects.SelectMany(g => g.components.OfType<SphereCollider>()).Where(Live).ToList();

        // Moves bodies and agents, then sends the trigger messages of every sphere that overlaps a
        // sphere on a Rigidbody.
        static void Physics()
        {
            foreach (GameObject g in objects.ToList())
            {
                Rigidbody body = g.GetComponent<Rigidbody>();
                // Velocity moves the body directly, with no gravity or collision response, unlike
                // a Unity Rigidbody.
                if (body && g.activeInHierarchy) g.transform.position += body.velocity * Time.deltaTime;
                NavMeshAgent agent = g.GetComponent<NavMeshAgent>();
                if (agent && !agent.isActiveAndEnabled) agent.destination = null;
                else if (agent && agent.destination != null)
                    g.transform.position = Vector3.MoveTowards(g.transform.position, agent.destination.Value, agent.speed * Time.deltaTime);
            }
            List<SphereCollider> colliders = Colliders();
            // Every sphere acts as a trigger, and messages go only to the object holding the
            // Rigidbody. Unity needs isTrigger and sends trigger messages to both objects.
            foreach (SphereCollider self in colliders.Where(c => c.GetComponent<Rigidbody>()))
                foreach (SphereCollider other in colliders.Where(c => c.gameObject != self.gameObject))
                {
                    if (!Live(self) || !Live(other)) continue;
                    bool inside = Vector3.Distance(self.transform.position, other.transform.position) < self.radius + other.radius;
                    bool was = touching.Contains((self, other));
                    if (inside && !was) touching.Add((self, other));
                    if (!inside && was) touching.Remove((self, other));
                    if (inside || was)
                        foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                            Send(b, !inside ? "OnTriggerExit" : was ? "OnTriggerStay" : "OnTriggerEnter", other);
                }
            touching.RemoveWhere(p => !Live(p.Item1) || !Live(p.Item2));
        }
    }
}
