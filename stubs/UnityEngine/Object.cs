// Stand-in for UnityEngine's object model (Object, Component, Behaviour, MonoBehaviour): plain, for the console host.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine;

public class Object
{
    static int nextId;
    int id = ++nextId;
    string _name = "";
    internal bool destroyed;

    public virtual string name { get => _name; set => _name = value; }
    internal int GetInstanceID() => id;
    public override string ToString() => name;
    /// <summary>
    /// Plain reference test: a destroyed object's Equals(null) is false here, while == null is
    /// true; in Unity both report equality with null.
    /// </summary>
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => id;

    // Unity's null: a destroyed object compares equal to null and converts to false.
    static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);
    internal Object CopyPlain() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

    public static void Destroy(Object obj, float t = 0f) => Engine.QueueDestroy(obj, t);
    /// <summary>
    /// A child object flags its root here; Unity applies DontDestroyOnLoad only to root objects or
    /// their components and warns for others.
    /// </summary>
    public static void DontDestroyOnLoad(Object target)
    {
        var go = target as GameObject ?? (target as Component)?.gameObject;
        if (go != null) go.transform.root.gameObject.dontDestroy = true;
    }
    public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null);
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T)).Cast<T>().ToArray();
    public static T FindObjectOfType<T>() where T : Object => Engine.FindAll(typeof(T)).Cast<T>().FirstOrDefault();
    // The array's runtime type is type[], so `FindObjectsOfType(typeof(X)) as X[]` works.
    public static Object[] FindObjectsOfType(Type type)
    {
        var found = Engine.FindAll(type).ToArray();
        var array = Array.CreateInstance(type, found.Length);
        Array.Copy(found, array, found.Length);
        return (Object[])array;
    }
}

public class Component : Object
{
    internal GameObject go;
    internal bool awoken, started, onEnabled;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public string tag { get => go.tag; set => go.tag = value; }
    public bool CompareTag(string tag) => go.CompareTag(tag);
    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
}

public class Behaviour : Component
{
    bool _enabled = true;
    public bool enabled { get => _enabled; set { if (_enabled != value) { _enabled = value; Engine.EnabledChanged(this); } } }
    public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    public void Invoke(string methodName, float time) => Engine.AddTimer(this, methodName, time);
    public void CancelInvoke() => Engine.CancelTimers(this, null);
    public void CancelInvoke(string methodName) => Engine.CancelTimers(this, methodName);
    public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public void StopAllCoroutines() => Engine.KillCoroutines(this);
}
