using WeR.Infrastructure.Enums.ExternalParty;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// The outcome of an update that an external party (the affiliated alarm centre) is told of.
    /// </summary>
    public interface IExtendedUpdateMobileApplicationDetails
    {
        ExternalPartyResult ExternalResult { get; set; }
        string ErrorMessage { get; set; }
    }
}
