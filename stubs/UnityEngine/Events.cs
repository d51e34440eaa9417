// Stand-in for Unity's Events module: UnityEvent with runtime listeners and persistent calls
// (a target and a public method name, as a scene wires a button); Instantiate copies the
// persistent calls and points them at the clones.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object objectArgument;
        public string stringArgument;
        public bool hasArgument;
        public int intArgument;
        public bool useInt;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        public int GetPersistentEventCount() => persistentCalls.Count;

        /// <summary>Host: wires a public method of target by name, as the scene does.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        public void AddPersistentListener(Object target, string methodName, int argument) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, intArgument = argument, useInt = true, hasArgument = true });
        public void AddPersistentListener(Object target, string methodName, Object argument) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, objectArgument = argument, hasArgument = true });
        public void AddPersistentListener(Object target, string methodName, string argument) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, stringArgument = argument, hasArgument = true });

        protected void InvokePersistent(object dynamicArg)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                var t = call.target.GetType();
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.Name != call.methodName) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 && !call.hasArgument) { m.Invoke(call.target, null); break; }
                    if (ps.Length == 1 && call.hasArgument)
                    {
                        object a = call.useInt ? call.intArgument : call.objectArgument != null ? call.objectArgument : (object)call.stringArgument;
                        if (ps[0].ParameterType == typeof(int) && call.useInt || ps[0].ParameterType.IsInstanceOfType(a)) { m.Invoke(call.target, new[] { a }); break; }
                    }
                    if (ps.Length == 1 && !call.hasArgument && dynamicArg != null && ps[0].ParameterType.IsInstanceOfType(dynamicArg)) { m.Invoke(call.target, new[] { dynamicArg }); break; }
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) { (listeners ??= new List<UnityAction>()).Add(a); }
        public void RemoveListener(UnityAction a) { listeners?.Remove(a); }
        public void RemoveAllListeners() { listeners?.Clear(); }
        public void Invoke()
        {
            InvokePersistent(null);
            if (listeners != null) foreach (var l in listeners.ToArray()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) { (listeners ??= new List<UnityAction<T0>>()).Add(a); }
        public void RemoveListener(UnityAction<T0> a) { listeners?.Remove(a); }
        public void RemoveAllListeners() { listeners?.Clear(); }
        public void Invoke(T0 arg)
        {
            InvokePersistent(arg);
            if (listeners != null) foreach (var l in listeners.ToArray()) l(arg);
        }
    }
}
