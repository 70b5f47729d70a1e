// Stand-in for the Unity player loop (SI, host-facing): frames, life cycle, Invoke, coroutines, 2D triggers, destroys,
// scene loads, Instantiate and the field serializer. Plain and single-threaded, 60 frames per second of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine;

public static class Engine
{
    public static bool QuitRequested;
    internal static readonly List<GameObject> objects = new(); // scene objects in creation order
    internal static readonly Dictionary<string, Action> builders = new();
    internal static readonly List<Animator> animators = new(); // those with a playing clip
    internal static bool building;
    internal static double time, unscaledTime;
    internal static int frameCount;
    internal static float timeScale = 1f;
    internal static string pendingScene, activeScene = "";
    const double Eps = 1e-6;
    const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    class Timer { public MonoBehaviour owner; public string name; public double due; public int frame; public bool dead; }
    class Doomed { public Object obj; public double due; }
    class Msg { public MethodInfo m; public Type p; }
    static readonly List<Timer> timers = new();
    static readonly List<Coroutine> coroutines = new();
    static readonly List<Doomed> destroys = new();
    static List<(Collider2D, Collider2D)> pairs = new();
    static readonly Dictionary<(Type, string), Msg> methods = new();
    static readonly Dictionary<Type, FieldInfo[]> fields = new(), serialFields = new();

    public static void Run(float seconds)
    {
        int n = Mathf.RoundToInt(seconds * 60f);
        for (int i = 0; i < (seconds > 0 ? Math.Max(n, 1) : n); i++) Frame();
    }

    public static void Frame()
    {
        frameCount++;
        // Each frame moves game time by timeScale/60 and unscaled time by exactly 1/60 s, whatever
        // the wall clock does, unlike Unity, where deltaTime follows the real frame time.
        time += timeScale / 60.0;
        unscaledTime += 1 / 60.0;
        foreach (var mb in Behaviours()) // 1. Start
            if (!mb.started && mb.awoken && Live(mb))
            {
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }
        // FixedUpdate runs exactly once per frame while timeScale > 0; Unity runs it on its fixed
        // timestep (0.02 s by default), so a frame can have zero, one or several calls.
        if (timeScale > 0) Tick("FixedUpdate"); // 2.
        Tick("Update"); // 3.
        foreach (var co in coroutines.ToArray()) // 4. coroutines
        {
            if (!co.done && (co.owner.destroyed || !co.owner.go.activeInHierarchy)) co.done = true;
            if (!co.done && Ready(co)) Step(co);
        }
        coroutines.RemoveAll(c => c.done);
        foreach (var t in timers.ToArray()) // 5. Invoke timers
        {
            if (!t.dead && t.owner.destroyed) t.dead = true;
            if (!t.dead && frameCount > t.frame && time + Eps >= t.due) { t.dead = true; Send(t.owner, t.name, null, true); }
        }
        timers.RemoveAll(t => t.dead);
        foreach (var a in animators.ToArray()) a.Step(); // 6.
        Triggers(); // 7.
        foreach (var d in destroys.ToArray()) // 8.
            if (time + Eps >= d.due) { destroys.Remove(d); DestroyNow(d.obj); }
        if (pendingScene != null) LoadNow(); // 9.
        Input.EndFrame();
    }

    public static void Reset()
    {
        for (int i = 0; i < 5 && objects.Count > 0; i++) foreach (var g in objects.ToArray()) DestroyNow(g);
        objects.Clear(); timers.Clear(); coroutines.Clear(); destroys.Clear(); animators.Clear(); pairs.Clear();
        pendingScene = null; building = QuitRequested = false;
        time = unscaledTime = frameCount = 0; timeScale = 1f;
        Input.Clear();
        EventSystem.current.selected = null;
        PlayerPrefs.Drop();
    }

    // Takes the tree out of the scene: an asset that only Instantiate copies.
    public static GameObject MakePrefab(GameObject root)
    {
        bool was = root.activeInHierarchy;
        root.transform.Attach(null);
        foreach (var g in Subtree(root)) { g.asset = true; objects.Remove(g); }
        if (was) Deactivate(root);
        return root;
    }

    public static void ApplicationPause(bool paused)
    {
        foreach (var mb in Behaviours()) if (mb.awoken && Live(mb)) Send(mb, "OnApplicationPause", paused);
    }

    static List<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.comps).OfType<MonoBehaviour>().ToList();
    static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.isActiveAndEnabled;
    static void Tick(string message)
    {
        foreach (var mb in Behaviours().Where(m => m.started && Live(m)).ToList()) if (Live(mb)) Send(mb, message);
    }
    static List<GameObject> Subtree(GameObject g)
    {
        var list = new List<GameObject> { g };
        for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.children.Select(t => t.go));
        return list;
    }

    // ---- messages: a method of any access on the type or its bases, 0 or 1 parameter; cached per type+name
    static Msg Lookup(Type type, string name)
    {
        if (methods.TryGetValue((type, name), out var msg)) return msg;
        for (var k = type; msg == null && k != typeof(MonoBehaviour); k = k.BaseType)
            foreach (var m in k.GetMethods(All).Where(m => m.Name == name && !m.IsGenericMethodDefinition))
            {
                var ps = m.GetParameters();
                if (ps.Length <= 1) { msg = new Msg { m = m, p = ps.Length == 1 ? ps[0].ParameterType : null }; break; }
            }
        return methods[(type, name)] = msg;
    }
    internal static Type ParameterType(MonoBehaviour target, string name) => Lookup(target.GetType(), name)?.p;
    // Exceptions thrown by the target are logged; the frame goes on.
    internal static object Send(MonoBehaviour target, string name, object arg = null, bool required = false)
    {
        var msg = Lookup(target.GetType(), name);
        if (msg == null)
        {
            if (required) Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
            return null;
        }
        try
        {
            if (msg.p != null && arg == null && msg.p.IsValueType) arg = Activator.CreateInstance(msg.p);
            return msg.m.Invoke(target, msg.p == null ? null : new[] { arg });
        }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        catch (Exception e) { Debug.LogException(e); }
        return null;
    }

    // ---- life cycle
    internal static void Activate(Component c)
    {
        if (c.destroyed) return;
        if (!c.awoken)
        {
            if (building) return; // the pass after the builder does it
            c.awoken = true;
            if (c is MonoBehaviour mb) Send(mb, "Awake");
        }
        if (c is Behaviour b && b.enabled && !c.onEnabled && !c.destroyed && c.go.activeInHierarchy)
        {
            c.onEnabled = true;
            if (c is MonoBehaviour mb) Send(mb, "OnEnable");
        }
    }
    static void Disable(Component c)
    {
        if (!c.onEnabled) return;
        c.onEnabled = false;
        if (c is MonoBehaviour mb) Send(mb, "OnDisable");
    }
    // Parent before children; each component Awake (once) then OnEnable.
    static void ActivateTree(GameObject g)
    {
        foreach (var c in g.comps.ToArray()) if (g.activeInHierarchy) Activate(c);
        foreach (var t in g.transform.children.ToArray()) if (t.go.activeInHierarchy) ActivateTree(t.go);
    }
    static void Deactivate(GameObject g)
    {
        foreach (var c in g.comps.ToArray()) Disable(c);
        foreach (var co in coroutines) if (co.owner.go == g) co.done = true;
        foreach (var t in g.transform.children.ToArray()) Deactivate(t.go);
    }
    internal static void ActivityChanged(GameObject g, bool was)
    {
        bool now = g.activeInHierarchy;
        if (now && !was) ActivateTree(g);
        else if (was && !now) Deactivate(g);
    }
    internal static void EnabledChanged(Behaviour b)
    {
        if (b.destroyed || !b.awoken || !b.go.activeInHierarchy) return;
        if (b.enabled) Activate(b); else Disable(b);
    }
    // After a builder: each scene object active when reached, in creation order, component by component.
    static void AwakePass()
    {
        foreach (var g in objects.ToArray())
            foreach (var c in g.comps.ToArray()) if (!c.awoken && g.activeInHierarchy) Activate(c);
    }

    // ---- destroy: OnDisable then OnDestroy for awoken components, whole subtree, detached from its parent
    internal static void QueueDestroy(Object obj, float t)
    {
        if (obj != null) destroys.Add(new Doomed { obj = obj, due = time + t });
    }
    internal static void DestroyNow(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject g)
        {
            var tree = Subtree(g);
            foreach (var c in tree.SelectMany(x => x.comps).ToList()) Disable(c);
            foreach (var c in tree.SelectMany(x => x.comps).ToList())
                if (c.awoken && !c.destroyed && c is MonoBehaviour mb) Send(mb, "OnDestroy");
            foreach (var x in tree)
            {
                x.destroyed = true;
                x.comps.ForEach(c => c.destroyed = true);
                objects.Remove(x);
            }
            g.transform.Attach(null);
        }
        else if (obj is Component c && !(c is Transform))
        {
            Disable(c);
            if (c.awoken && c is MonoBehaviour mb) Send(mb, "OnDestroy");
            c.destroyed = true;
            c.go.comps.Remove(c);
        }
        else if (!(obj is Transform)) obj.destroyed = true;
    }

    // ---- scenes
    static void LoadNow()
    {
        var name = pendingScene;
        pendingScene = null;
        if (!builders.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered."); return; }
        foreach (var g in objects.Where(o => o.transform._parent == null && !o.dontDestroy).ToList()) DestroyNow(g);
        activeScene = name;
        building = true;
        try { build(); }
        catch (Exception e) { Debug.LogException(e); }
        finally { building = false; }
        AwakePass();
    }

    // ---- Invoke (scaled time; 0 fires in the next frame)
    internal static void AddTimer(MonoBehaviour mb, string name, float t) => timers.Add(new Timer { owner = mb, name = name, due = time + t, frame = frameCount });
    internal static void CancelTimers(MonoBehaviour mb, string name)
    {
        foreach (var t in timers) if (t.owner == mb && (name == null || t.name == name)) t.dead = true;
    }
    internal static bool IsInvoking(MonoBehaviour mb, string name) => timers.Exists(t => !t.dead && t.owner == mb && t.name == name);

    // ---- coroutines: the first step runs at once; the others at step 4 of a later frame
    internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
    {
        if (routine == null) throw new NullReferenceException("routine is null");
        if (!mb.go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = mb, routine = routine };
        coroutines.Add(co);
        Step(co);
        return co;
    }
    static void Step(Coroutine co)
    {
        bool more;
        try { more = co.routine.MoveNext(); }
        catch (Exception e) { Debug.LogException(e); more = false; }
        if (!more) { co.done = true; return; }
        co.wait = co.routine.Current;
        co.frame = frameCount;
        if (co.wait is WaitForSeconds w) co.resumeAt = time + w.seconds;
    }
    /// <summary>
    /// Only a Coroutine or a WaitForSeconds is waited on; any other yielded value, such as null or
    /// an IEnumerator, resumes at step 4 of the next frame, whereas Unity runs a yielded
    /// IEnumerator as a nested coroutine and waits for it to finish.
    /// </summary>
    static bool Ready(Coroutine co) => frameCount > co.frame && (co.wait is Coroutine other ? other.done
        : co.wait is WaitForSeconds ? time + Eps >= co.resumeAt : true);
    internal static void KillCoroutines(MonoBehaviour mb) { foreach (var co in coroutines) if (co.owner == mb) co.done = true; }

    // ---- 2D triggers: enter when a pair starts to overlap, exit when it stops or a side goes away
    static void Triggers()
    {
        // Any two enabled Collider2D on different active objects pair when their bounds overlap,
        // with no Rigidbody2D, trigger flag or layer check, whereas Unity needs a Rigidbody2D on
        // one side, a trigger collider and layers that collide.
        var cols = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed).ToList();
        // 2D physics: depth does not matter.
        var boxes = cols.Select(c => { var b = c.bounds; b.center = new Vector3(b.center.x, b.center.y, 0f); return b; }).ToList();
        var now = new List<(Collider2D, Collider2D)>();
        for (int i = 0; i < cols.Count; i++)
            for (int j = i + 1; j < cols.Count; j++)
                if (cols[i].go != cols[j].go && boxes[i].Intersects(boxes[j]))
                    now.Add(cols[i].GetInstanceID() < cols[j].GetInstanceID() ? (cols[i], cols[j]) : (cols[j], cols[i]));
        var before = pairs;
        pairs = now;
        foreach (var (a, b) in before.Except(now)) { TriggerMessage(a, "OnTriggerExit2D", b); TriggerMessage(b, "OnTriggerExit2D", a); }
        foreach (var (a, b) in now.Except(before)) { TriggerMessage(a, "OnTriggerEnter2D", b); TriggerMessage(b, "OnTriggerEnter2D", a); }
    }
    static void TriggerMessage(Collider2D self, string message, Collider2D other)
    {
        // Only enabled MonoBehaviours get the message; Unity also sends trigger messages to
        // disabled ones.
        if (!self.destroyed) foreach (var mb in self.go.comps.OfType<MonoBehaviour>().ToArray()) if (mb.enabled && !mb.destroyed) Send(mb, message, other);
    }

    // Objects (or components on objects) active in hierarchy, in creation order.
    internal static List<Object> FindAll(Type type)
    {
        var found = new List<Object>();
        foreach (var g in objects.Where(g => g.activeInHierarchy))
        {
            if (type.IsInstanceOfType(g)) found.Add(g);
            found.AddRange(g.comps.Where(c => type.IsInstanceOfType(c) && !c.destroyed));
        }
        return found;
    }

    // ---- Instantiate: deep copy of the tree; references into the tree point to the copies
    internal static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
        var src = original as GameObject ?? (original as Component)?.go;
        if (src == null) return (T)original.CopyPlain();
        var map = new Dictionary<Object, Object>();
        var sources = new List<Component>();
        var root = CloneTree(src, map, sources);
        foreach (var c in sources)
        {
            var copy = (Component)map[c];
            // Every instance field is copied, including private fields without SerializeField and
            // dictionaries, and plain objects stay shared between the original and the copy; Unity
            // copies only serialized fields and gives the copy its own instances of serializable
            // plain classes.
            foreach (var f in Fields(c.GetType())) f.SetValue(copy, Remap(f.GetValue(c), map));
            (copy as Animator)?.Copied();
            Serialize(copy);
        }
        root.name = src.name + "(Clone)";
        if (parent != null) root.transform.Attach(parent);
        if (!building) ActivateTree(root);
        return (T)map[original];
    }
    static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<Component> sources)
    {
        var g = new GameObject(s.name, s.transform is RectTransform) { tag = s.tag, layer = s.layer, _active = s._active };
        g.transform.localPosition = s.transform.localPosition;
        g.transform.localScale = s.transform.localScale;
        if (s.transform is RectTransform r) ((RectTransform)g.transform).sizeDelta = r.sizeDelta;
        map[s] = g;
        map[s.transform] = g.transform;
        foreach (var c in s.comps.Where(c => !(c is Transform)))
        {
            var copy = (Component)Activator.CreateInstance(c.GetType(), true);
            copy.go = g;
            g.comps.Add(copy);
            map[c] = copy;
            sources.Add(c);
        }
        foreach (var t in s.transform.children) CloneTree(t.go, map, sources).transform.Attach(g.transform);
        return g;
    }
    // UnityEvents start empty; lists and arrays are new, their elements remapped; other values are kept.
    static object Remap(object value, Dictionary<Object, Object> map)
    {
        if (value is UnityEventBase) return Activator.CreateInstance(value.GetType(), true);
        if (value is Array a && a.Rank == 1)
        {
            var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) copy.SetValue(RemapOne(a.GetValue(i), map), i);
            return copy;
        }
        if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
        {
            var copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (var e in list) copy.Add(RemapOne(e, map));
            return copy;
        }
        return RemapOne(value, map);
    }
    static object RemapOne(object value, Dictionary<Object, Object> map) => value is Object o && map.TryGetValue(o, out var copy) ? copy : value;
    // Every instance field from the type up to (not including) Component.
    static FieldInfo[] Fields(Type type)
    {
        if (fields.TryGetValue(type, out var list)) return list;
        var all = new List<FieldInfo>();
        for (var k = type; k != typeof(Component); k = k.BaseType) all.AddRange(k.GetFields(All));
        return fields[type] = all.ToArray();
    }

    // ---- serializer: null serializable fields get the empty value Unity's deserializer would leave
    internal static void Serialize(Component c)
    {
        var type = c.GetType();
        if (!serialFields.TryGetValue(type, out var list))
            serialFields[type] = list = Fields(type).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                && !f.IsDefined(typeof(NonSerializedAttribute), false) && EmptyValue(f.FieldType) != null).ToArray();
        foreach (var f in list) if (f.GetValue(c) == null) f.SetValue(c, EmptyValue(f.FieldType));
    }
    static object EmptyValue(Type t)
    {
        if (t == typeof(string)) return "";
        if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        bool serializable = typeof(UnityEventBase).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        return t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && serializable && !typeof(Object).IsAssignableFrom(t)
            && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : null;
    }
}

public class YieldInstruction { }
public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object wait;
    internal int frame;
    internal double resumeAt;
    internal bool done;
}
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}
