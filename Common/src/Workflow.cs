using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;

namespace Common
{
    // Application-wide service locator and event hub. An instance answers for the type it was
    // registered under and, when an interface or abstract type is asked for, for every such
    // type it implements.
    public static class Workflow
    {
        private static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static IEventAggregator EventAggregator { get; } = new EventAggregator();

        public static void RegisterInstance<T>(T instance)
        {
            lock (instances)
                instances[typeof(T)] = instance;
        }

        // A concrete class with a public parameterless constructor that was not registered is
        // created on first request and kept; anything else unregistered gives null.
        public static T Get<T>()
        {
            var type = typeof(T);
            lock (instances)
            {
                var found = Find(type);
                if (found == null && !type.IsAbstract && !type.IsInterface && type.GetConstructor(Type.EmptyTypes) != null)
                    instances[type] = found = Activator.CreateInstance(type);
                return (T)found;
            }
        }

        public static T GetOrThrow<T>()
        {
            var instance = Get<T>();
            if (instance == null)
                throw new InvalidOperationException(typeof(T).FullName + " is not registered in Workflow");
            return instance;
        }

        public static bool IsInitialized<T>()
        {
            lock (instances)
                return Find(typeof(T)) != null;
        }

        private static object Find(Type type)
        {
            if (instances.TryGetValue(type, out var instance))
                return instance;
            if (type.IsInterface || type.IsAbstract)
                return instances.Values.FirstOrDefault(type.IsInstanceOfType);
            return null;
        }
    }
}
