using System.Reflection;
using Unity;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace Adl.Tests.Notifications
{
    internal static class NotificationsTestDoubles
    {
        /// <summary>
        /// Makes IocManager.Instance hand out the given object for <typeparamref name="T"/> (the code under test resolves it there).
        /// </summary>
        public static void Use<T>(T instance)
        {
            var container = (IUnityContainer)typeof(IocManager).GetField("_container", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(IocManager.Instance);
            container.RegisterInstance(typeof(T), null, instance, new Unity.Lifetime.ContainerControlledLifetimeManager());
        }
    }
}
