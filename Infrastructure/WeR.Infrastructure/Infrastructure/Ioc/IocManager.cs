/*
 * Holds one Unity container behind IIocManager, reached through the static Instance. Registrations
 * map a type to an implementation under an optional name and a lifetime that CreateLifetimeManager
 * turns into a Unity lifetime manager. Resolves go straight to the container, so a type must be
 * registered before it is resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORRITOR.Zeus.Core.Model.Ioc;
using Unity;
using Unity.Lifetime;

namespace WeR.Infrastructure.Infrastructure.Ioc
{
    /// <summary>
    /// The program's container, handing on to Unity.
    /// </summary>
    public class IocManager : IIocManager
    {
        /// <summary>
        /// Lazy's default mode builds the single instance once, thread-safely, on the first read of
        /// Instance.
        /// </summary>
        private static readonly Lazy<IocManager> LazyInstance = new Lazy<IocManager>(() => new IocManager());

        private readonly IUnityContainer _container = new UnityContainer();

        public static IocManager Instance => LazyInstance.Value;

        public void RegisterType<TFrom, TTo>() =>
            RegisterType(typeof(TFrom), typeof(TTo));

        public void RegisterType<TFrom, TTo>(IocRegistrationLifetime iocLifetime) =>
            RegisterType(typeof(TFrom), typeof(TTo), null, iocLifetime);

        public void RegisterType<TFrom, TTo>(string name = null, IocRegistrationLifetime iocRegistrationLifetime = IocRegistrationLifetime.Transient) =>
            RegisterType(typeof(TFrom), typeof(TTo), name, iocRegistrationLifetime);

        /// <summary>
        /// Registers <paramref name="to"/> for <paramref name="from"/>. An open generic interface with a non-generic class
        /// is closed with the type argument of the class's own closing of that interface.
        /// </summary>
        public void RegisterType(Type from, Type to, string name = null, IocRegistrationLifetime iocRegistrationLifetime = IocRegistrationLifetime.Transient)
        {
            if (from.IsGenericTypeDefinition && !to.IsGenericTypeDefinition)
            {
                // Example: from IHandler<> and to Foo : IHandler<Bar> register under
                // IHandler<Bar>. First throws if to implements no closing of from, and takes the
                // first when it implements several.
                from = to.GetInterfaces().First(o => o.IsGenericType && o.GetGenericTypeDefinition() == from);
            }

            _container.RegisterType(from, to, name, CreateLifetimeManager(iocRegistrationLifetime));
        }

        public T Resolve<T>() => _container.Resolve<T>();

        public T Resolve<T>(string name) => _container.Resolve<T>(name);

        public object Resolve(Type type) => _container.Resolve(type);

        public IEnumerable<T> ResolveAll<T>() => _container.ResolveAll<T>();

        private static ITypeLifetimeManager CreateLifetimeManager(IocRegistrationLifetime lifetime)
        {
            switch (lifetime)
            {
                case IocRegistrationLifetime.Singleton:
                // Both lifetimes keep a single instance per container.
                case IocRegistrationLifetime.PerMachineLifeTimeScope:
                    return new ContainerControlledLifetimeManager();
                // One instance per container and per child container.
                case IocRegistrationLifetime.InstancePerLifetimeScope:
                    return new HierarchicalLifetimeManager();
                // Transient and any other value build a new object on every resolve.
                default:
                    return new TransientLifetimeManager();
            }
        }
    }
}
