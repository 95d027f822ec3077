/*
 * Maps infrastructure interfaces to their concrete types in the IoC container, covering the
 * date/time, rules config set and server event sequence providers, web requests, request
 * dispatching and an anti-XSS policy. Lines here only register mappings and create no instances.
 */
using LORRITOR.Zeus.Core.Model.Ioc;
using WeR.Infrastructure.Interfaces;
using WeR.Infrastructure.Utilities;
using WeR.Infrastructure.Utilities.WebApi;


namespace LORRITOR.IocConfiguration.Additional
{
    public partial class CoreIocInstaller : IContainerFactory
    {
        private void RegisterInfrastructure(IIocManager iocManager)
        {
            // These registrations pass no lifetime argument, so they get RegisterType's default
            // lifetime.
            iocManager.RegisterType<WeR.Infrastructure.Interfaces.Helpers.IDateTimeProvider, WeR.Infrastructure.Interfaces.Helpers.DateTimeProvider>();
            iocManager.RegisterType<WeR.Infrastructure.Interfaces.Helpers.IRulesConfigsetProvider, WeR.Infrastructure.Interfaces.Helpers.RulesConfigsetProvider>();
            iocManager.RegisterType<WeR.Infrastructure.Interfaces.Helpers.IServerEventSequenceProvider, WeR.Infrastructure.Interfaces.Helpers.ServerEventSequenceProvider>();
            iocManager.RegisterType<IWebRequest, BasicWebRequest>();
            iocManager.RegisterType<IWebRequestDispatcher, WebRequestDispatcher>();
            // With the singleton lifetime, every resolution of IAntiXssPolicy shares one
            // AntiXssPolicy instance.
            iocManager.RegisterType<IAntiXssPolicy, AntiXssPolicy>(iocLifetime: IocRegistrationLifetime.Singleton);
        }

    }
}
