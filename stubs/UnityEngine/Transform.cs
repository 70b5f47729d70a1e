// Stand-in for UnityEngine.Transform and RectTransform: a plain hierarchy; positions without rotation.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal Transform _parent;
    internal readonly List<Transform> children = new();
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (p == _parent) return;
        for (var t = p; t != null; t = t._parent) if (t == this) return; // no cycles
        bool was = go.activeInHierarchy;
        var world = position;
        Attach(p);
        if (worldPositionStays) position = world;
        Engine.ActivityChanged(go, was);
    }
    internal void Attach(Transform p)
    {
        _parent?.children.Remove(this);
        _parent = p;
        p?.children.Add(this);
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    private void SetSiblingIndex(int index)
    {
        // Root order is left unchanged in this stub. Unity reorders root objects in the scene.
        if (_parent == null) return; // root order is creation order
        _parent.children.Remove(this);
        _parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this);
    }
    public void SetAsFirstSibling() => SetSiblingIndex(0);
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    // Direct child by name, active or not; "a/b" goes down several levels.
    public Transform Find(string path)
    {
        var t = this;
        foreach (var part in path.Split('/')) if ((t = t.children.FirstOrDefault(c => c.go.name == part)) == null) return null;
        return t;
    }
    public Transform root => _parent == null ? this : _parent.root;

    public Vector3 position
    {
        // The world position here only adds the parent's position. Unity also applies the parent's
        // rotation and scale.
        get => _parent == null ? localPosition : _parent.position + localPosition;
        set => localPosition = _parent == null ? value : value - _parent.position;
    }
    internal Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
    public void Translate(Vector3 translation) => position += translation;
    public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}

public class RectTransform : Transform
{
    internal Vector2 sizeDelta;
    public Vector2 anchoredPosition
    {
        get => new Vector2(localPosition.x, localPosition.y);
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }
    public Rect rect => new Rect(-sizeDelta / 2f, sizeDelta);
}
