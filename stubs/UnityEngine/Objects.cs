// Stand-in for the Unity engine's object model: Object (with Unity's null rule), GameObject, Component,
// Behaviour, MonoBehaviour, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => (object)o != null && !o.IsDestroyed;
        internal virtual bool IsDestroyed => destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = Alive(a), aliveB = Alive(b);
            if (!aliveA || !aliveB) return !aliveA && !aliveB;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).transform.root.gameObject.keep = true;

        /// <summary>
        /// Both overloads cast the original to GameObject, so passing a component throws
        /// InvalidCastException here, unlike Unity, which clones the component's GameObject and
        /// returns the matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Instantiate((GameObject)(Object)original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)(Object)Engine.Instantiate((GameObject)(Object)original, (position, rotation));
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        public Transform transform { get; internal set; }
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, inScene, keep;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.Register(this);
            foreach (Type type in components) if (type != typeof(RectTransform)) AddComponent(type);
        }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (!was && activeInHierarchy) Engine.Awaken(this);
            if (was && !activeInHierarchy) Engine.StopCoroutines();
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) Engine.Awaken(this);
            return component;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Hierarchy(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Hierarchy(includeInactive)) yield return g;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Hierarchy(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>
        /// The search returns components on inactive objects too, unlike Unity, whose default
        /// GetComponentInParent skips inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Calls the method of that name on every MonoBehaviour of this object, whatever its access.</summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
                received |= Engine.Call(behaviour, methodName);
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// A tag that is not defined gives null here and an empty array from
        /// FindGameObjectsWithTag, unlike Unity, which throws a UnityException for an undefined
        /// tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => g.tag == tag && !g.destroyed && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool IsDestroyed => destroyed || gameObject == null;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> routine = new Stack<IEnumerator>();
        internal float resumeAt;
        internal int startedFrame;
        internal bool done;
        internal string name;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            Coroutine coroutine = Engine.StartCoroutine(this, (IEnumerator)Engine.Method(GetType(), methodName)
                .Invoke(this, value == null ? null : new[] { value }));
            coroutine.name = methodName;
            return coroutine;
        }

        /// <summary>Ends the coroutines of this behaviour started by that name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this && c.name == methodName) c.done = true;
        }

        /// <summary>Calls the method of that name after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentValue;
            // Only world position and rotation are kept when the parent changes, and localScale
            // stays as it was, unlike Unity, which also adjusts the local scale to keep the world
            // scale.
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentValue?.children.Remove(this);
                parentValue = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }
        internal Transform root => parentValue == null ? this : parentValue.root;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentValue == null ? localRotation : parentValue.rotation * localRotation;
            set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentValue == null ? inParent : parentValue.TransformPoint(inParent);
        }
        Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentValue == null ? point : parentValue.InverseTransformPoint(point);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        /// <summary>Moves in local space, as Space.Self does.</summary>
        public void Translate(Vector3 translation) => position += TransformDirection(translation);
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// This reads and writes localPosition directly and ignores anchors and pivot, unlike
        /// Unity, where anchoredPosition is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
