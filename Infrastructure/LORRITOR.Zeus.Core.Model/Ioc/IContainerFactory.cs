namespace LORRITOR.Zeus.Core.Model.Ioc
{
    /// <summary>
    /// Registers a module's types in the container.
    /// </summary>
    public interface IContainerFactory
    {
        void Register(IIocManager iocManager);
    }
}
