// Stand-in for XLabs.Ioc (package XLabs.IoC, not served here): the Resolver that App reads its IDevice
// from, and a SimpleContainer for the launcher activity to register the device with.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
        object Resolve(Type type);
    }

    /// <summary>
    /// The library's container also offers other registration overloads, such as registering an
    /// implementation type for an interface. This stub takes only an instance or a factory.
    /// </summary>
    public interface IDependencyContainer
    {
        IDependencyContainer Register<T>(T instance) where T : class;
        IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class;
        IResolver GetResolver();
    }

    public static class Resolver
    {
        static IResolver instance;

        public static bool IsSet => instance != null;

        public static void SetResolver(IResolver resolver) => instance = resolver;

        public static void ResetResolver() => instance = null;

        public static T Resolve<T>() where T : class
        {
            if (instance == null)
                throw new InvalidOperationException("Resolver not set");
            return instance.Resolve<T>();
        }
    }

    public class SimpleContainer : IDependencyContainer, IResolver
    {
        readonly Dictionary<Type, Func<IResolver, object>> services = new Dictionary<Type, Func<IResolver, object>>();

        public IDependencyContainer Register<T>(T instance) where T : class
        {
            services[typeof(T)] = r => instance;
            return this;
        }

        public IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class
        {
            services[typeof(T)] = r => func(r);
            return this;
        }

        public IResolver GetResolver() => this;

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type) => services.TryGetValue(type, out var f) ? f(this) : null;
    }
}
