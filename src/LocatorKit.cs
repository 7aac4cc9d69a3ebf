/*
 * Type-keyed service locator: registration maps a requested type to a concrete type, and resolve
 * builds the instance on first request and reuses it afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocatorKit
{
    static Dictionary<Type, Type> _singletons = new Dictionary<Type, Type>();
    /// <summary>
    /// Instances are keyed by the requested type, so an interface and its concrete type resolved
    /// separately give two distinct instances.
    /// </summary>
    static Dictionary<Type, object> _singletonInstances = new Dictionary<Type, object>();


    public static void reset()
    {
        _singletons.Clear();
        _singletonInstances.Clear();
    }

    public static void registerSingleton<TConcrete>()
    {
        _singletons[typeof(TConcrete)] = typeof(TConcrete);
    }

    public static void registerSingleton<TInterface, TConcrete>()
    {
        _singletons[typeof(TInterface)] = typeof(TConcrete);
    }

    public static void registerSingleton<TConcrete>(TConcrete instance)
    {
        _singletons[typeof(TConcrete)] = typeof(TConcrete);
        _singletonInstances[typeof(TConcrete)] = instance;
    }

    public static T resolve<T>() where T : class
    {
        Type t = null;
        Type iType = typeof(T);
        if (_singletons.TryGetValue(iType, out t))
        {
            object instance = null;
            if (!_singletonInstances.TryGetValue(iType, out instance))
            {
                // MonoBehaviours cannot be constructed directly, so one is added to a new
                // GameObject named after the requested type.
                if (t.IsSubclassOf(typeof(MonoBehaviour)))
                {
                    instance = new GameObject(iType.ToString()).AddComponent(t);
                }
                else
                {
                    // Requires a public parameterless constructor; without one GetConstructor
                    // returns null and the call throws.
                    instance = t.GetConstructor(Type.EmptyTypes).Invoke(null);
                }
                _singletonInstances[iType] = instance;
            }
            return (T)instance;
        }
        // Unregistered types give null rather than throwing.
        return null;
    }
}
