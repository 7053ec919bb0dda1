// Stand-in for the part of the Unity host that runs the game: scenes, the frame loop, messages and input.
// Written from what src/ needs, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string scene;
        public static double time;
        // Input for the next frame: a key press, and a drag from one point to another.
        public static KeyCode? key;
        public static Vector3[] drag;

        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator body, double wakeAt)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        internal static string sceneToLoad;
        static readonly HashSet<MonoBehaviour> woken = new HashSet<MonoBehaviour>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Every object not kept by DontDestroyOnLoad goes, then the named builder runs.
        public static void LoadScene(string name)
        {
            objects.RemoveAll(o => !kept.Contains(o));
            sceneToLoad = null;
            scene = name;
            scenes[name]();
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            List<MonoBehaviour> fresh = Live<MonoBehaviour>().Where(woken.Add).ToList();
            fresh.ForEach(b => Send(b, "Awake"));
            fresh.ForEach(b => Send(b, "Start"));
            if (drag != null)
            {
                Collider2D hit = Live<Collider2D>().FirstOrDefault(c => Overlap(drag[0], new Vector3(), c));
                Input.mousePosition = drag[0];
                SendAll(hit, "OnMouseDown");
                Input.mousePosition = drag[1];
                SendAll(hit, "OnMouseDrag");
                SendAll(hit, "OnMouseUp");
            }
            Live<MonoBehaviour>().ForEach(b => Send(b, "Update"));
            foreach (var routine in routines.Where(r => !Alive(r.owner) || time >= r.wakeAt).ToList())
            {
                routines.Remove(routine);
                if (Alive(routine.owner))
                    Step(routine.owner, routine.body);
            }
            List<Collider2D> colliders = Live<Collider2D>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>(
                from t in colliders where t.isTrigger from c in colliders where c != t && Overlap(t.transform.position, t.size, c) select (t, c));
            foreach ((Collider2D trigger, Collider2D other) in now.Except(touching).ToList())
                SendAll(trigger, "OnTriggerEnter2D", other);
            touching = now;
            key = null;
            drag = null;
            if (sceneToLoad != null)
                LoadScene(sceneToLoad);
        }

        // Runs a coroutine to its next yield; WaitForSeconds puts off the step after it.
        internal static void Step(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
                routines.Add((owner, body, time + ((body.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        // The components of the active objects.
        internal static List<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToList();

        static bool Alive(Component component) => objects.Contains(component.gameObject) && component.gameObject.activeSelf;

        // Whether a box centred at a point touches the collider's box.
        static bool Overlap(Vector3 at, Vector3 size, Collider2D c) =>
            Math.Abs(at.x - c.transform.position.x) * 2 <= size.x + c.size.x && Math.Abs(at.y - c.transform.position.y) * 2 <= size.y + c.size.y;

        // Messages are private methods of the scripts, so they are called by reflection.
        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && Alive(behaviour))
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void SendAll(Component target, string message, params object[] args)
        {
            if (target != null)
                target.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message, args));
        }
    }
}
