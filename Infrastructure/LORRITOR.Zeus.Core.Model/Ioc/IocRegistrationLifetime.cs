namespace LORRITOR.Zeus.Core.Model.Ioc
{
    /// <summary>
    /// How long a resolved instance lives.
    /// </summary>
    public enum IocRegistrationLifetime
    {
        Transient,
        InstancePerDependency,
        InstancePerLifetimeScope,
        Singleton,
        PerMachineLifeTimeScope
    }
}
