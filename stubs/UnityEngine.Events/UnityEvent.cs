// Stand-in for UnityEngine.Events (UnityAction delegates, UnityEvent and its generic forms): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);
public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

[Serializable]
public abstract class UnityEventBase
{
    readonly List<Delegate> calls = new();
    public void RemoveAllListeners() => calls.Clear();
    protected void Add(Delegate call) { if (call != null) calls.Add(call); }
    protected void Remove(Delegate call) => calls.RemoveAll(c => c.Equals(call));
    // Invoke goes over a copy, so listeners may add or remove listeners.
    protected Delegate[] Calls() => calls.ToArray();
}

[Serializable]
public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => Add(call);
    public void RemoveListener(UnityAction call) => Remove(call);
    public void Invoke() { foreach (UnityAction c in Calls()) c(); }
}
[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => Add(call);
    public void RemoveListener(UnityAction<T0> call) => Remove(call);
    public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
}
[Serializable]
public class UnityEvent<T0, T1> : UnityEventBase
{
    public void AddListener(UnityAction<T0, T1> call) => Add(call);
    public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
    public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls()) c(arg0, arg1); }
}
