// Stand-in for the Unity engine's objects and components (Unity can't be had here): only what the
// game calls, keeping their state; no sound or drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        /// <summary>
        /// Host.Frame removes only GameObjects from this list, so destroying a component does
        /// nothing here, while Unity removes it.
        /// </summary>
        internal static List<Object> toDestroy = new List<Object>();

        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        // Destroy takes effect at the end of the frame.
        public static void Destroy(Object o) { toDestroy.Add(o); }

        // An inactive object stands in for a prefab asset: its copy is active, as a prefab's is.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only GameObjects can be copied here; any other Object fails the cast, where Unity
            // would clone the component's object.
            GameObject clone = ((GameObject)original).Clone();
            clone.SetActive(true);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();

        public string name;
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        // Finds an active object by name.
        public static GameObject Find(string name) { return scene.Find(g => g.name == name && g.activeInHierarchy); }

        public void SendMessage(string methodName)
        {
            // A method that no script has is skipped silently here; Unity's SendMessage by default
            // logs an error when nothing receives it.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                b.Call(methodName);
        }

        internal GameObject Clone()
        {
            // The copy keeps the original's name, where Unity adds (Clone), so GameObject.Find by
            // the prefab's name finds the active copies.
            GameObject g = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            foreach (Component c in components.Where(c => c != transform))
                g.components.Add(c.CloneTo(g));
            g.transform.localPosition = transform.localPosition;
            g.transform.localRotation = transform.localRotation;
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Clone().transform.parent = g.transform;
            return g;
        }

        internal void Remove()
        {
            destroyed = true;
            scene.Remove(this);
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Remove();
            transform.parent = null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        internal virtual Component CloneTo(GameObject g)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = g;
            return c;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        // A new parent keeps the world position and rotation.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Transform FindChild(string name) { return children.Find(c => c.gameObject.name == name); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        class Pending { public string Method; public float Due, Rate; }

        internal bool awoken, started;
        List<Pending> invokes = new List<Pending>();

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Pending { Method = methodName, Due = Time.time + time, Rate = repeatRate });
        }

        internal void RunInvokes()
        {
            foreach (Pending p in invokes.ToList())
            {
                while (p.Due <= Time.time && invokes.Contains(p))
                {
                    if (p.Rate > 0)
                        p.Due += p.Rate;
                    else
                        invokes.Remove(p);
                    Call(p.Method);
                }
            }
        }

        // Calls the script's method of that name, private ones too.
        internal void Call(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null)
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal override Component CloneTo(GameObject g)
        {
            MonoBehaviour b = (MonoBehaviour)base.CloneTo(g);
            b.awoken = b.started = false;
            b.invokes = new List<Pending>();
            return b;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool freezeRotation;
    }

    public class CharacterController : Behaviour { }

    // An axis-aligned box around the object's position, for Physics.Raycast.
    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true once set here; in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void PlayOneShot(AudioClip oneShot) { clip = oneShot; isPlaying = true; }
    }

    public class Animation : Behaviour
    {
        public string playing;

        public void Play(string animation) { playing = animation; }

        public void Stop() { playing = null; }
    }

    // A texture on the screen, placed by its pixel rectangle.
    public class GUITexture : Behaviour
    {
        public Rect pixelInset;

        public bool HitTest(Vector2 screenPosition) { return pixelInset.Contains(screenPosition); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        // The camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                GameObject g = GameObject.scene.Find(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>());
                return g == null ? null : g.GetComponent<Camera>();
            }
        }

        public Ray ViewportPointToRay(Vector3 p)
        {
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Ray(transform.position, transform.rotation * new Vector3((p.x * 2 - 1) * t * Screen.width / Screen.height, (p.y * 2 - 1) * t, 1));
        }
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Ignored here; Unity adds the required component when the script is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
