using System;
using System.Collections.Generic;

namespace FullSerializer
{
    /// <summary>
    /// Maintains an arbitrary piece of state during the serialization process. This is useful to
    /// communicate information across the serialization chain.
    /// </summary>
    public sealed class fsContext
    {
        /// <summary>
        /// Keeps track of context information for the serialization process.
        /// </summary>
        private readonly Dictionary<Type, object> _contextObjects =
            new Dictionary<Type, object>();

        /// <summary>
        /// Resets the stored context.
        /// </summary>
        public void Reset()
        {
            // Removes every entry, so Has returns false for all types afterwards.
            _contextObjects.Clear();
        }

        /// <summary>
        /// Sets the object of the specified type. If the
        /// type is already pointed to by a different object, it will be overwritten.
        /// </summary>
        public void Set<T>(T obj)
        {
            // Entries are keyed by the type argument, not the runtime type. Set<Base>(derived) is
            // found by Get<Base>() but not by Get<Derived>().
            _contextObjects[typeof(T)] = obj;
        }

        /// <summary>
        /// Returns true if the context entry exists.
        /// </summary>
        public bool Has<T>()
        {
            return _contextObjects.ContainsKey(typeof(T));
        }

        /// <summary>
        /// Gets the object pointed to by the specified type. Throws an exception if the object has
        /// not been set.
        /// </summary>
        public T Get<T>()
        {
            if (_contextObjects.TryGetValue(typeof(T), out object obj))
            {
                // A stored null still counts as present and is returned, since presence depends
                // only on the key.
                return (T)obj;
            }

            throw new InvalidOperationException("There is no context object of type " + typeof(T));
        }
    }
}
