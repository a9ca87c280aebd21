// Stand-in for the game engine's event types (UnityEngine.Events) and assertions (UnityEngine.Assertions).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        public void RemoveAllListeners() => listeners.Clear();
        /// <summary>
        /// This counts listeners added with AddListener, where Unity counts only persistent
        /// listeners set up in the inspector and leaves runtime ones out.
        /// </summary>
        public int GetPersistentEventCount() => listeners.Count;
        protected void Fire(params object[] args) { foreach (var d in listeners.ToArray()) d.DynamicInvoke(args); }
    }
    [Serializable] public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction d in listeners.ToArray()) d(); }
    }
    [Serializable] public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 a) { foreach (UnityAction<T0> d in listeners.ToArray()) d(a); }
    }
    [Serializable] public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 a, T1 b) { foreach (UnityAction<T0, T1> d in listeners.ToArray()) d(a, b); }
    }
    [Serializable] public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 a, T1 b, T2 c) { foreach (UnityAction<T0, T1, T2> d in listeners.ToArray()) d(a, b, c); }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message) : base(message) { } }
    public static class Assert
    {
        public static bool raiseExceptions;
        public static void IsTrue(bool condition, string message = null)
        {
            if (condition) return;
            if (raiseExceptions) throw new AssertionException(message ?? "Assertion failed");
            Debug.LogError(message ?? "Assertion failed");
        }
        public static void IsFalse(bool condition, string message = null) => IsTrue(!condition, message);
        public static void IsNotNull(object value, string message = null) => IsTrue(value is Object o ? (bool)o : value != null, message ?? "Assertion failed: value is null");
        public static void IsNull(object value, string message = null) => IsTrue(value is Object o ? !o : value == null, message ?? "Assertion failed: value is not null");
        public static void AreEqual<T>(T expected, T actual, string message = null) => IsTrue(Equals(expected, actual), message ?? $"Assertion failed: expected {expected}, got {actual}");
        public static void AreNotEqual<T>(T expected, T actual, string message = null) => IsTrue(!Equals(expected, actual), message);
    }
}
