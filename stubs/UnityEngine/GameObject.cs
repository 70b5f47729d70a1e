// Stand-in for UnityEngine.GameObject: plain, for the console host (components, activity, lookups).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> comps = new();
    internal bool asset, dontDestroy, _active = true;
    public string tag = "Untagged";
    public int layer;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, false) { }
    // Listing RectTransform makes the object's transform a RectTransform.
    public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
    {
        foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
    }
    internal GameObject(string name, bool rect)
    {
        this.name = name;
        transform = rect ? new RectTransform() : new Transform();
        transform.go = this;
        comps.Add(transform);
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool CompareTag(string tag) => this.tag == tag;
    public bool activeSelf => _active;
    // activeSelf of this object and its ancestors (prefab assets included).
    internal bool ActiveChain => _active && (transform._parent == null || transform._parent.go.ActiveChain);
    public bool activeInHierarchy => !destroyed && !asset && ActiveChain;
    public void SetActive(bool value)
    {
        if (_active == value) return;
        bool was = activeInHierarchy;
        _active = value;
        Engine.ActivityChanged(this, was);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type)) return type.IsInstanceOfType(transform) ? transform : null;
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = this;
        comps.Add(c);
        Engine.Serialize(c);
        if (!Engine.building && activeInHierarchy) Engine.Activate(c);
        return c;
    }

    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
    // Self first, then children depth-first; without includeInactive inactive objects and their subtrees are skipped.
    IEnumerable<GameObject> Tree(bool includeInactive)
    {
        if (!includeInactive && !ActiveChain) return Enumerable.Empty<GameObject>();
        return new[] { this }.Concat(transform.children.ToArray().SelectMany(t => t.go.Tree(includeInactive)));
    }
    public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
    // Self then ancestors, whatever their activity.
    public T GetComponentInParent<T>()
    {
        // Every ancestor is searched, whether active or not; Unity's GetComponentInParent without
        // includeInactive returns only components on active objects.
        for (var t = transform; t != null; t = t._parent) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
        return default(T);
    }

    /// <summary>
    /// The name is compared whole, so "a/b" only matches an object named "a/b"; Unity reads a slash
    /// as a path through the hierarchy.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    /// <summary>
    /// Any tag string is accepted here, and an unknown tag gives null; Unity throws for a tag that
    /// is not defined.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
}
