namespace WeR.Infrastructure.Interfaces.Settings.Adl
{
    /// <summary>
    /// The emergency-call settings a service package gives the users of a new account.
    /// </summary>
    public interface IDefaultEmergencyCallSettings
    {
    }
}
