/*
 * Reuses cached objects of T: Find returns the first stored object matching a predicate, otherwise
 * creates, stores and returns a new one through the Singleton instance.
 */
using System;
using System.Collections.Generic;

namespace TeachMe.Application {
    public class ObjectsFactory<T> where T : class {
        public delegate T CreateDelegate();
        private Dictionary<Type, List<T>> _data = new Dictionary<Type, List<T>>();

        public static T Find(Predicate<T> match, CreateDelegate createDelegate) {
            return Singleton<ObjectsFactory<T>>.Instance.InternalFind(match, createDelegate);            
        }

        private T InternalFind(Predicate<T> match, CreateDelegate createDelegate) {
            Type t = typeof(T);
            if (!_data.ContainsKey(t)) {
                _data.Add(t, new List<T>());
            }
            // The only key ever stored is typeof(T); a null result means nothing matched, so a new
            // object is built and added.
            var obj = _data[typeof(T)].Find(match);
            if (obj == null) {
                obj = createDelegate();
                _data[t].Add(obj);
            }
            return obj;            
        }
    }
}
