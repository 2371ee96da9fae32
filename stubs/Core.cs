// Stand-in for Unity's object model (UnityEngine: Object, GameObject, Component, Transform, MonoBehaviour).
// It keeps objects and runs their messages through UnityStandIn.Engine; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityStandIn;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.pendingDestroy.Add(obj);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.ActiveObjects().SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Copy(original, null, t => { t.position = position; t.rotation = rotation; });

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Copy(original, parent, t => { });

        /// <summary>Copies the original's object with its children and components; references inside
        /// the copy point at the copy, and UnityEvent fields get fresh listener lists.</summary>
        static T Copy<T>(T original, Transform parent, Action<Transform> place) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            // The copy keeps the original's name, while Unity adds "(Clone)" to the name of the
            // copied root object.
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent);
            else
            {
                copy.scene = Engine.building ?? SceneManager.GetActiveScene().data;
                copy.scene?.roots.Add(copy);
            }
            place(copy.transform);
            Engine.AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, null) { activeSelf = source.activeSelf, tag = source.tag };
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(all))
                {
                    // Scripts keep their serialized fields; the engine's own components keep everything.
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) && t.Assembly != typeof(Object).Assembly)
                        continue;
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    else if (value is UnityEventBase) value = Activator.CreateInstance(value.GetType());
                    f.SetValue(to, value);
                }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the body at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine, frame = Engine.frameCount };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.RemoveAll(c => c.routine == routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float wait;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData scene;
        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; internal set; } = true;
        public string tag = "Untagged";

        /// <summary>Goes into the scene being built, else the active scene.</summary>
        public GameObject(string name = "New Game Object") : this(name, Engine.building ?? SceneManager.GetActiveScene().data) { }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            this.scene = scene;
            scene?.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed &&
            (transform.parent == null ? scene != null && scene.loaded : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            // Neither OnEnable nor OnDisable is sent when the active state changes here, unlike
            // Unity, which sends them to the enabled scripts of the affected objects.
            if (value) Engine.AwakeTree(this);
            else Engine.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.AwakeTree(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T t = GetComponent<T>();
            if (t != null) return t;
            foreach (Transform child in transform.children)
                if ((t = child.gameObject.GetComponentInChildren<T>()) != null) return t;
            return default;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject FindGameObjectWithTag(string tag) => Engine.ActiveObjects().FirstOrDefault(g => g.CompareTag(tag));

        /// <summary>Calls the named method with the value on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            // When no MonoBehaviour of the object has the method, nothing happens here, whereas
            // Unity's SendMessage by default logs an error for a missing receiver.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) Engine.Call(mb, methodName, value);
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Position and rotation are world values kept per transform, with no local ones, so moving
        /// or rotating a parent leaves its children in place, whereas in Unity they follow it.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);

        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this);
            else gameObject.scene?.roots.Remove(gameObject);
            parent = newParent;
            gameObject.scene = null;
            // A null newParent throws a NullReferenceException here, while Unity's SetParent(null)
            // moves the object to the scene root.
            newParent.children.Add(this);
        }

        /// <summary>Finds a child by name or by a slash-separated path below this transform.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.gameObject.name == part)) == null) return null;
            return t;
        }
    }
}
