// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject. Messages (Awake, Start, Update, ...) are found by reflection as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_Name = "";
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        /// <summary>
        /// This stub gives only the name, unlike Unity, whose ToString adds the object's type in
        /// parentheses after the name.
        /// </summary>
        public override string ToString() => name;

        public static Object Instantiate(Object original) => Cloner.Clone(original, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, position, rotation);

        /// <summary>Deferred to the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true, isAsset, keep;
        [SerializeField] int m_Layer;
        [SerializeField] string m_Tag = "Untagged";

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            components.Add(rect ? new RectTransform() : new Transform());
            components[0].gameObject = this;
            Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public int layer { get => m_Layer; set => m_Layer = value; }
        /// <summary>
        /// Any tag can be set here, and none has to be defined first; Unity throws when an
        /// undefined tag is assigned.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value && activeInHierarchy) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset && activeInHierarchy) Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>(false);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>By name, or by a hierarchy path when the name holds '/'.</summary>
        public static GameObject Find(string name) =>
            Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && (name.Contains('/') ? g.transform.Path.EndsWith("/" + name.TrimStart('/')) || g.transform.Path == name.TrimStart('/') : g.name == name));

        /// <summary>
        /// A method that no component has is skipped silently here; Unity's SendMessage with its
        /// default options logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                Messages.Call(mb, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get => m_GameObject; internal set => m_GameObject = value; }
        public Transform transform => gameObject.transform;
        internal override string GetName() => gameObject?.name;
        internal override void SetName(string value) => gameObject.name = value;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => transform.GetComponentsInChildren<T>(false).FirstOrDefault();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            result.AddRange(transform.GetComponentsInChildren<T>(includeInactive));
        }
        public void GetComponents<T>(List<T> result)
        {
            result.Clear();
            result.AddRange(gameObject.components.OfType<T>());
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        /// <summary>
        /// Setting enabled only changes the flag in this stub; Unity also calls OnEnable or
        /// OnDisable when the value changes.
        /// </summary>
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value) =>
            StartCoroutine((IEnumerator)Messages.Call(this, methodName, value));
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
        /// <summary>
        /// This stub only constructs the object; Unity's CreateInstance also calls the new object's
        /// Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    /// <summary>Calls a message by name: the most-derived declaration, private or not.</summary>
    internal static class Messages
    {
        static readonly Dictionary<Type, List<(string name, Func<object, object, object> call)>> cache = new Dictionary<Type, List<(string, Func<object, object, object>)>>();

        static Func<object, object, object> Find(Type type, string name)
        {
            if (!cache.TryGetValue(type, out var known)) cache[type] = known = new List<(string, Func<object, object, object>)>();
            foreach (var k in known)
                if (k.name == name) return k.call;
            Func<object, object, object> f = null;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            if (m != null)
            {
                // Compiled once, so a message costs a call and not a reflective invoke.
                var target = Expression.Parameter(typeof(object));
                var arg = Expression.Parameter(typeof(object));
                var ps = m.GetParameters();
                Expression call = Expression.Call(Expression.Convert(target, m.DeclaringType), m,
                    ps.Select(p => Expression.Convert(arg, p.ParameterType)));
                Expression body = m.ReturnType == typeof(void) ? Expression.Block(call, Expression.Constant(null)) : Expression.Convert(call, typeof(object));
                f = Expression.Lambda<Func<object, object, object>>(body, target, arg).Compile();
            }
            known.Add((name, f));
            return f;
        }

        internal static object Call(MonoBehaviour mb, string name, object arg = null) => Find(mb.GetType(), name)?.Invoke(mb, arg);
    }
}
