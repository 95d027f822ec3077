using LORRITOR.Zeus.Core.Model.Ioc;
using ElraRa.Infrastructure.Interfaces;
using ElraRa.Infrastructure.Utilities;
using ElraRa.Infrastructure.Utilities.WebApi;


namespace LORRITOR.IocConfiguration.Additional
{
    public partial class CoreIocInstaller : IContainerFactory
    {
        private void RegisterInfrastructure(IIocManager iocManager)
        {
            iocManager.RegisterType<ElraRa.Infrastructure.Interfaces.Helpers.IDateTimeProvider, ElraRa.Infrastructure.Interfaces.Helpers.DateTimeProvider>();
            iocManager.RegisterType<ElraRa.Infrastructure.Interfaces.Helpers.IRulesConfigsetProvider, ElraRa.Infrastructure.Interfaces.Helpers.RulesConfigsetProvider>();
            iocManager.RegisterType<ElraRa.Infrastructure.Interfaces.Helpers.IServerEventSequenceProvider, ElraRa.Infrastructure.Interfaces.Helpers.ServerEventSequenceProvider>();
            iocManager.RegisterType<IWebRequest, BasicWebRequest>();
            iocManager.RegisterType<IWebRequestDispatcher, WebRequestDispatcher>();
            iocManager.RegisterType<IAntiXssPolicy, AntiXssPolicy>(iocLifetime: IocRegistrationLifetime.Singleton);
        }

    }
}
