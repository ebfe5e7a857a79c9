// Stand-in for the Unity engine's host (Unity can't be had here): the frame loop, the input and
// screen that the host sets, time, physics raycasts, PlayerPrefs, Resources and the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        static double clock;
        static long fixedSteps;

        // Unloads the scene, as before a new start.
        public static void Clear()
        {
            GameObject.scene.Clear();
            Object.toDestroy.Clear();
            Time.time = 0;
            clock = fixedSteps = 0;
        }

        // Runs one frame of the given length.
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            foreach (MonoBehaviour b in Scripts().Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Call("Awake");
            }
            foreach (MonoBehaviour b in Scripts().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            // Fixed steps of 0.02 s, counted from the clock so that no rounding drops one.
            for (clock += seconds; fixedSteps < (long)(clock / 0.02 + 1e-4); fixedSteps++)
            {
                foreach (MonoBehaviour b in Scripts().Where(b => b.enabled))
                    b.Call("FixedUpdate");
                // Bodies only move by their velocity here, with no gravity or collisions, unlike
                // Unity's physics.
                foreach (Rigidbody r in Active().Select(g => g.GetComponent<Rigidbody>()).Where(r => r))
                    r.transform.position += r.velocity * 0.02f;
            }
            foreach (MonoBehaviour b in Scripts().Where(b => b.enabled && b.started))
                b.Call("Update");
            Time.time += seconds;
            foreach (MonoBehaviour b in Scripts())
                b.RunInvokes();
            foreach (GameObject g in Object.toDestroy.OfType<GameObject>())
                g.Remove();
            Object.toDestroy.Clear();
            // Touches, released keys, mouse buttons and axes last one frame here; Unity reports a
            // held touch or button on every frame it is down.
            Input.touches = new Touch[0];
            Input.keysUp.Clear();
            Array.Clear(Input.mouseButtons);
            Input.axes.Clear();
        }

        internal static List<GameObject> Active() { return GameObject.scene.Where(g => g.activeInHierarchy).ToList(); }

        static List<MonoBehaviour> Scripts() { return Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 here, where Unity reports the real window size.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    /// <summary>
    /// Only two phases here; Unity also has Stationary, Ended and Canceled.
    /// </summary>
    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>
    /// Only three key codes exist here, unlike Unity's full list, so the key command accepts just
    /// Alpha1, K and N.
    /// </summary>
    public enum KeyCode { Alpha1, K, N }

    // What the host sets for one frame.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static List<KeyCode> keysUp = new List<KeyCode>();
        public static bool[] mouseButtons = new bool[3];
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount { get { return touches.Length; } }

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static bool GetMouseButton(int button) { return mouseButtons[button]; }

        public static float GetAxis(string axisName)
        {
            float value;
            axes.TryGetValue(axisName, out value);
            return value;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Transform transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        // The nearest BoxCollider of an active object; a box the ray starts inside is passed over.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            Vector3 d = direction.normalized;
            foreach (GameObject g in Host.Active())
            {
                BoxCollider box = g.GetComponent<BoxCollider>();
                if (!box)
                    continue;
                float near = 0, far = float.MaxValue;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float o = origin[i] - g.transform.position[i], h = box.size[i] / 2;
                    inside &= Math.Abs(o) <= h;
                    if (Math.Abs(d[i]) < 1e-6f)
                    {
                        if (Math.Abs(o) > h)
                            far = -1;
                        continue;
                    }
                    float t1 = (-h - o) / d[i], t2 = (h - o) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (inside || near > far || near > hitInfo.distance)
                    continue;
                hitInfo = new RaycastHit { point = origin + d * near, distance = near, transform = g.transform };
            }
            return hitInfo.transform != null;
        }
    }

    public static class Application
    {
        public static string persistentDataPath = ".";
    }

    // Kept as "key=value" lines in PlayerPrefs.txt in Application.persistentDataPath.
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string[] pair in File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(p => p.Length == 2))
                    prefs[pair[0].Trim()] = pair[1].Trim();
            }
            return prefs;
        }

        public static int GetInt(string key)
        {
            string text;
            int value;
            return Read().TryGetValue(key, out text) && int.TryParse(text, out value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            // Each SetInt rewrites the file at once; Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        // A blank prefab for each placeholder file shipped under Resources/, null for any other name.
        public static Object Load(string path)
        {
            if (!File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab")))
                return null;
            GameObject prefab = new GameObject(Path.GetFileName(path));
            prefab.SetActive(false);
            return prefab;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}
