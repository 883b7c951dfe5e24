// Stand-in for UnityEngine.Events: events whose listeners on destroyed objects are skipped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        private readonly List<TAction> _calls = new List<TAction>();

        public void AddListener(TAction call)
        {
            _calls.Add(call);
        }

        public void RemoveListener(TAction call)
        {
            _calls.Remove(call);
        }

        /// <summary>
        /// A copy, so listeners may add and remove; each is checked just before its call.
        /// </summary>
        protected IEnumerable<TAction> LiveCalls()
        {
            return _calls.ToList().Where(call => !(call.Target is Object target) || target != null);
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (var call in LiveCalls()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (var call in LiveCalls()) call(arg0);
        }
    }
}
