// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, coroutines): plain C# that sends the engine's messages as shared/standin.md describes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => a || b ? ReferenceEquals(a, b) : true;

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Host.destroying.Add(obj);
            }
        }

        public static T FindAnyObjectByType<T>() where T : Object => Host.Live<T>().FirstOrDefault();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Rotation is ignored: the copy keeps the original's localEulerAngles, where Unity
            // would apply the given rotation.
            return Copy(original, null, position);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Copy(original, parent, null);
        }

        private static T Copy<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, copies);
            foreach (var pair in copies)
            {
                CopyFields(pair.Key, pair.Value, copies);
            }

            copy.transform.parent = parent;
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }

            copy.prefab = false;
            copy.Refresh();
            return (T)copies[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer, active = source.active };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => c is not Transform))
            {
                copies[component] = copy.Add((Component)Activator.CreateInstance(component.GetType(), true));
            }

            foreach (var child in source.transform.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, copies);
                childCopy.transform.parent = copy.transform;
                childCopy.prefab = false;
            }

            return copy;
        }

        // Copies the serialized fields (public or [SerializeField]); references into the copied
        // hierarchy point at their copies.
        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> copies)
        {
            if (source is Behaviour behaviour)
            {
                ((Behaviour)copy).enabled = behaviour.enabled;
            }

            for (Type type = source.GetType(); type != typeof(Component) && type != typeof(GameObject); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }

                    object value = field.GetValue(source);
                    if (value is Object reference && copies.TryGetValue(reference, out Object mapped))
                    {
                        value = mapped;
                    }

                    // Lists and arrays are shared with the original here, where Unity's
                    // serialization gives the copy its own.
                    field.SetValue(copy, value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefab;

        public string tag = "Untagged";
        public int layer;

        /// <summary>
        /// Unity names a new GameObject "New Game Object" by default; here it is "GameObject".
        /// </summary>
        public GameObject(string name = "GameObject") : this(name, false)
        {
        }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            transform = new Transform { owner = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // Prefabs are kept out of the scene.
        internal bool live => !destroyed && activeInHierarchy && !Root().prefab;

        private GameObject Root() => transform.parent == null ? this : transform.parent.gameObject.Root();

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.owner = this;
            components.Add(component);
            component.Sync(live);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                Refresh();
            }
        }

        // Sends Awake, OnEnable or OnDisable to what the change of state concerns.
        internal void Refresh()
        {
            foreach (var component in components.ToArray())
            {
                component.Sync(live);
            }

            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        internal void Kill()
        {
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Kill();
            }

            foreach (var component in components.ToArray())
            {
                component.Kill();
            }

            destroyed = true;
            transform.parent?.children.Remove(transform);
            Host.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponents<T>() => owner.components.OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.GetComponentInParent<T>();
        }

        /// <summary>
        /// Inactive objects are searched too; Unity's default skips components on inactive
        /// GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.children.Count; i++)
            {
                found = transform.children[i].GetComponentInChildren<T>();
            }

            return found;
        }

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        internal virtual void Sync(bool live)
        {
        }

        internal virtual void Kill()
        {
            destroyed = true;
            owner.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool isAwake;
        internal bool isOn;
        internal bool isStarted;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                Sync(owner.live);
            }
        }

        internal override void Sync(bool live)
        {
            if (live && !isAwake && !destroyed)
            {
                isAwake = true;
                Host.Send(this, "Awake");
            }

            bool nowOn = live && isEnabled && isAwake && !destroyed;
            if (nowOn != isOn)
            {
                isOn = nowOn;
                Host.Send(this, isOn ? "OnEnable" : "OnDisable");
            }
        }

        internal override void Kill()
        {
            Sync(false);
            if (isAwake)
            {
                Host.Send(this, "OnDestroy");
            }

            base.Kill();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// A coroutine starts here even on an inactive object and runs on while its object is
        /// inactive, stopping only when the object is destroyed; Unity refuses to start one on an
        /// inactive object and stops it when the GameObject is deactivated.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Host.coroutines.Remove(routine);
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float time;

        internal bool Due => Host.frame >= frame && Time.time >= time;

        internal void Resume()
        {
            if (!routine.MoveNext())
            {
                Host.coroutines.Remove(this);
                return;
            }

            frame = Host.frame + 1;
            // Any yield other than WaitForSeconds, including a nested IEnumerator or Coroutine,
            // just waits one frame; Unity waits for a nested routine to finish.
            time = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // 2D: a parent's position carries its children; its rotation and scale don't.
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            internal set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            get => parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles;
            set => localEulerAngles = parent == null ? value : value - parent.eulerAngles;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            this.parent = parent;
            position = world;
            owner.Refresh();
        }

        public void Translate(Vector3 translation)
        {
            // Moves along world axes; Unity's Translate defaults to the object's own rotated axes.
            position += translation;
        }
    }
}
