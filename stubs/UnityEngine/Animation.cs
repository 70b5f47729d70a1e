// Stand-in for UnityEngine's animation (AnimationCurve, AnimationClip, AnimationEvent, Animator): setting a parameter
// starts the clip the host attached to it; clips the host attaches (SI AddClip) play their events and m_IsActive keys at step 6 of each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine;

public struct Keyframe
{
    public float time, value;
    public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

[Serializable]
public class AnimationCurve
{
    List<Keyframe> list = new();
    public AnimationCurve() { }
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    public Keyframe[] keys { get => list.ToArray(); set => list = value.OrderBy(k => k.time).ToList(); }
    public int length => list.Count;
    public int AddKey(float time, float value)
    {
        int i = list.FindIndex(k => k.time > time);
        list.Insert(i < 0 ? i = list.Count : i, new Keyframe(time, value));
        return i;
    }
    // Linear between keys, clamped outside.
    public float Evaluate(float t)
    {
        if (list.Count == 0) return 0f;
        int i = list.FindIndex(k => k.time >= t);
        if (i <= 0) return list[i < 0 ? list.Count - 1 : 0].value;
        Keyframe a = list[i - 1], b = list[i];
        return Mathf.LerpUnclamped(a.value, b.value, (t - a.time) / (b.time - a.time));
    }
    public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
}

public class AnimationEvent
{
    public string functionName = "";
    public float time;
    public int intParameter;
}

public class AnimationClip : Object
{
    List<AnimationEvent> eventList = new();
    internal readonly List<(string path, AnimationCurve curve)> activeCurves = new();
    public AnimationEvent[] events { get => eventList.ToArray(); set => eventList = value.ToList(); }
    public void AddEvent(AnimationEvent evt) => eventList.Add(evt);
    // Only typeof(GameObject) + "m_IsActive" is honoured: at each key the object at the path is SetActive(value != 0).
    public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
    {
        if (type == typeof(GameObject) && propertyName == "m_IsActive") activeCurves.Add((relativePath ?? "", curve));
    }
    public float length => eventList.Select(e => e.time).Concat(activeCurves.SelectMany(c => c.curve.keys.Select(k => k.time))).DefaultIfEmpty(0f).Max();
}

public class Animator : Behaviour
{
    class Play { public AnimationClip clip; public float time, done = -1f; public bool fresh = true; }
    Dictionary<string, AnimationClip> clips = new();
    List<Play> playing = new();

    // An Instantiate copy gets its own clips and no playing clip.
    internal void Copied()
    {
        clips = new Dictionary<string, AnimationClip>(clips);
        playing = new List<Play>();
    }

    // (SI) key: a trigger name, or "name=value" for SetBool/SetInteger ("selected" alone means "selected=true").
    public void AddClip(string key, AnimationClip clip) => clips[key] = clip;
    public void SetTrigger(string name) => Begin(name);
    public void ResetTrigger(string name) { }
    public void SetBool(string name, bool value)
    {
        if (!Begin(name + "=" + (value ? "true" : "false")) && value) Begin(name);
    }
    public void SetInteger(string name, int value) { Begin(name + "=" + value.ToString(CultureInfo.InvariantCulture)); }

    // (Re)starts the clip of that key at time 0.
    bool Begin(string key)
    {
        if (!clips.TryGetValue(key, out var clip) || clip == null) return false;
        playing.RemoveAll(p => p.clip == clip);
        playing.Add(new Play { clip = clip });
        if (!Engine.animators.Contains(this)) Engine.animators.Add(this);
        return true;
    }

    // Step 6: advance each clip (not in its first step), apply the keys and events reached, stop after the last one.
    internal void Step()
    {
        if (destroyed || go.asset) { Engine.animators.Remove(this); return; }
        if (!enabled || !go.activeInHierarchy) return;
        float dt = Time.deltaTime;
        foreach (var p in playing.ToArray())
        {
            if (p.fresh) p.fresh = false; else p.time += dt;
            float from = p.done, to = p.time + 1e-5f;
            p.done = to;
            foreach (var (path, curve) in p.clip.activeCurves.ToArray())
                foreach (var k in curve.keys.Where(k => k.time > from && k.time <= to))
                {
                    var t = path == "" ? transform : transform.Find(path);
                    if (t != null) t.gameObject.SetActive(k.value != 0f);
                }
            foreach (var e in p.clip.events.Where(e => e.time > from && e.time <= to).OrderBy(e => e.time))
                if (!destroyed) Fire(e);
            if (to >= p.clip.length) playing.Remove(p);
        }
        if (playing.Count == 0) Engine.animators.Remove(this);
    }
    // Like SendMessage; a method that takes an int gets the event's int parameter.
    void Fire(AnimationEvent e)
    {
        foreach (var mb in go.comps.OfType<MonoBehaviour>().ToArray())
        {
            var p = Engine.ParameterType(mb, e.functionName);
            object arg = p == typeof(int) ? (object)e.intParameter : null;
            if (!mb.destroyed) Engine.Send(mb, e.functionName, arg);
        }
    }
}
