// Stand-in for Unity's UnityEngine and UnityEngine.SceneManagement, written from the calls in src/, not
// Unity's code. Objects live in Engine.objects; Engine.cs runs the frames that Unity would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Removes the object at once; Unity delays destruction until after the current frame's
        /// updates and also destroys a component passed to it, whereas a component here does
        /// nothing.
        /// </summary>
        public static void Destroy(Object obj) => Engine.objects.Remove(obj as GameObject);

        /// <summary>
        /// A component here adds null to the kept set, while Unity keeps that component's game
        /// object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => Engine.kept.Add(target as GameObject);

        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Clone(original as GameObject);

        /// <summary>
        /// The rotation is ignored here; Unity applies it to the clone.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Clone(original);
            clone.transform.position = position;
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

        // A clone copies each component's fields; its components then belong to the clone.
        static GameObject Clone(GameObject original)
        {
            if (!Engine.objects.Contains(original))
                throw new InvalidOperationException("Destroyed: " + original.name);
            GameObject clone = new GameObject(original.name + "(Clone)") { tag = original.tag, activeSelf = original.activeSelf };
            clone.components.Clear();
            foreach (Component component in original.components)
            {
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            return clone;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();

        /// <summary>
        /// Only the flag changes; Unity also sends OnEnable or OnDisable to the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);

        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.body == routine);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class ScriptableObject : Object
    {
    }

    public class Texture2D : Object
    {
    }

    // The speaker: each call writes one line naming the game object that sounds.
    public class AudioSource : Component
    {
        double startsAt = double.MaxValue;

        public bool isPlaying => Engine.time >= startsAt;

        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            startsAt = Engine.time + delay;
            Console.WriteLine("sound: " + name + " plays" + (delay > 0 ? " in " + delay + " s" : ""));
        }

        public void Stop()
        {
            startsAt = double.MaxValue;
            Console.WriteLine("sound: " + name + " stops");
        }
    }

    // A box centred on the object, for mouse picks and trigger overlaps.
    public class Collider2D : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 0);
    }

    // The stand-in's screen is measured in world units.
    public class Camera : Component
    {
        /// <summary>
        /// Takes the first active Camera whatever its tag, whereas Unity returns the enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 left => new Vector3(-1, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        C
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => Engine.key == key;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);

        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Application
    {
        // Read by the host, which then ends the program.
        public static bool quitRequested;

        public static void Quit() => quitRequested = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host switches scenes at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
