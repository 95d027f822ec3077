namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// A device being registered, with the outcome of telling the external party.
    /// </summary>
    public interface IExtendedDeviceWithRegistrationData : IDeviceWithRegistrationData, IExtendedUpdateMobileApplicationDetails
    {
    }
}
