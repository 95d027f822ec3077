using LORRITOR.Zeus.Core.Model.Ioc;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace WeR.Infrastructure.Types.Helpers
{
    /// <summary>
    /// The container the code resolves from.
    /// </summary>
    public static class ContainerBuilderInstance
    {
        public static IIocManager ContainerBuilder => IocManager.Instance;
    }
}
