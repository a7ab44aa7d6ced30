// Stand-in for the engine's object model (UnityEngine): Object with the engine's null rules,
// GameObject, Component, Behaviour, MonoBehaviour and Transform. Life-cycle calls and frames come
// from Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 13 }
    public enum Space { World, Self }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public HideFlags hideFlags { get; set; }

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object equals null and tests false, as the engine's objects do.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        /// <summary>
        /// Only references are compared here, so a destroyed object is never Equal to null; Unity's
        /// Equals follows the same null rules as ==.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name; Unity's ToString adds the type in brackets after the name.
        /// </summary>
        public override string ToString() => name;

        public static Object Instantiate(Object original) =>
            Instantiate(original, original is GameObject g ? g.transform.position : ((Component)original).transform.position,
                original is GameObject g2 ? g2.transform.rotation : ((Component)original).transform.rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Host.Clone(original, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (obj) Host.ScheduleDestroy(obj, Time.time + t); }
        public static void DestroyImmediate(Object obj) { if (obj) Host.DestroyNow(obj); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isPrefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Host.AddRoot(this);
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            var before = Host.ActiveBehaviours(this);
            activeSelfFlag = value;
            Host.ActivationChanged(this, before);
        }

        public void SetActiveRecursively(bool value)
        {
            var before = Host.ActiveBehaviours(this);
            foreach (var t in transform.SelfAndDescendants()) t.gameObject.activeSelfFlag = value;
            Host.ActivationChanged(this, before);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Host.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
        public Component[] GetComponentsInChildren(Type type) =>
            transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();

        public AudioSource audio => GetComponent<AudioSource>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();
        public GUIText guiText => GetComponent<GUIText>();
        public Renderer renderer => GetComponent<Renderer>();

        public static GameObject Find(string name) => Host.Find(name);
        /// <summary>
        /// A tag that is not defined just gives null here, while Unity throws for a tag missing
        /// from its tag list.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            Host.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                received |= Host.Call(b, methodName, value);
            // An unreceived message goes out as a warning here; Unity logs it as an error.
            if (!received) Debug.LogWarning("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponent<T>() where T : Component => owner.GetComponent<T>();
        public Component[] GetComponentsInChildren(Type type) => owner.GetComponentsInChildren(type);
        public AudioSource audio => owner.audio;
        public Rigidbody rigidbody => owner.rigidbody;
        public Collider collider => owner.collider;
        public Camera camera => owner.camera;
        public GUIText guiText => owner.guiText;
        public Renderer renderer => owner.renderer;

        /// <summary>Called on a copy made by Instantiate once its fields are copied.</summary>
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && owner != null && owner.activeInHierarchy && mb.awoken)
                    Host.Call(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }
        internal void SetEnabledQuietly(bool value) { isEnabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            coroutines.Add(c);
            Host.Step(c);
            return c;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeTime;
        internal int resumeFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                if (parentTransform != null) parentTransform.children.Remove(this);
                else Host.RemoveRoot(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                else Host.AddRoot(gameObject);
                position = p; rotation = r;
            }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 position
        {
            // World position here ignores every parent's localScale, so a scaled parent does not
            // stretch its children's offsets as it does in Unity; the setter below ignores it too.
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }
    }
}
