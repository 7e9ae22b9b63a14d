/*
 * Holds writes in memory until Commit pushes them into the wrapped store, and records every
 * defaulted read so Commit can replay it. Reads see staged writes first, then the wrapped store.
 * Rollback drops everything staged since the last Commit or Rollback.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Ctrl
{
    public class TransactionalUserSettingsDecorator : Ctrl.AbstractUserSettingsDecorator
    {
        private class EntryWrapper
        {
            public Type type;
            public object value;
        }

        /// <summary>
        /// Keyed by setting name, so a later Set or Get of the same name replaces the earlier entry
        /// and its type.
        /// </summary>
        private Dictionary<string, EntryWrapper> stageSetCache = new Dictionary<string, EntryWrapper>();
        private Dictionary<string, EntryWrapper> stageGetCache = new Dictionary<string, EntryWrapper>();

        public TransactionalUserSettingsDecorator(IUserSettings us) : base(us)
        {
          
        }

        public void Rollback()
        {
            stageSetCache = new Dictionary<string, EntryWrapper>();
            stageGetCache = new Dictionary<string, EntryWrapper>();
        }

        public void Commit()
        {
            // The cache holds plain objects, so reflection on the wrapped store's runtime type is
            // used to write each staged value with the type it was staged under.
            var setMethod = us.GetType().GetMethod("Set");
            foreach (var e in stageSetCache)
            {
                var m = setMethod.MakeGenericMethod(new Type[] { e.Value.type });
                m.Invoke(us, new object[] { e.Key, e.Value.value });
            }

            var tmp = us.GetType().GetMethods();
            MethodInfo setGetMethod = null;
            foreach(var t in tmp)
            {
                // This picks the generic two-parameter Get, the one that takes a default value.
                // Each recorded read is then invoked on the wrapped store with its type and
                // default, and the results are discarded.
                if (t.Name == "Get" && t.ContainsGenericParameters && t.GetParameters().Length == 2)
                {
                    setGetMethod = t;
                    break;
                }
            }
            foreach (var e in stageGetCache)
            {
                var m = setGetMethod.MakeGenericMethod(new Type[] { e.Value.type });
                m.Invoke(us, new object[] { e.Key, e.Value.value });
            }

            stageSetCache = new Dictionary<string, EntryWrapper>();
            stageGetCache = new Dictionary<string, EntryWrapper>();
        }

        public override T Get<T>(string name, T defaultValue)
        {
            EntryWrapper wrapper = new EntryWrapper();
            wrapper.type = typeof(T);
            wrapper.value = defaultValue;
            stageGetCache[name] = wrapper;

            if (stageSetCache.ContainsKey(name))
            {
                EntryWrapper ew = stageSetCache[name];
                // If the name was staged under a different type, this cast throws
                // InvalidCastException. For example, Set<int>("a", 5) followed by Get<int>("a", 0)
                // returns 5 without touching the wrapped store.
                return (T) ew.value;
            }
            else if (us.ValueExists(name))
            {
                return us.Get<T>(name, defaultValue);
            }
            else 
            {
                return defaultValue;
            }
         }

        public override void Set<T>(string name, T value)
        {
            EntryWrapper wrapper = new EntryWrapper();
            wrapper.type = typeof(T);
            wrapper.value = value;
            stageSetCache[name] = wrapper;
        }

        public override bool ValueExists(string name)
        {
            if (stageSetCache.ContainsKey(name))
            {
                return true;
            }
            return base.ValueExists(name);
        }

        public override IDictionary<string, string> GetAll()
        {
            throw new NotImplementedException("Not implemented in the Transactional Decorator!");
        }
    }
}
