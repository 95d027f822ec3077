/*
 * Holds one dialing destination's settings as a mutable record of public properties with no logic,
 * used through the interface it implements.
 */
using WeR.Infrastructure.Interfaces.ConfigurationFileCreation;
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation;

public class PanelInformationRecordDialingDestination : IPanelInformationRecordDialingDestination
{
    public int Id { get; set; }
    /// <summary>
    /// Enum settings are nullable, so an unset value stays null rather than the enum's default
    /// member.
    /// </summary>
    public AdlConfigFileDialerDestinationTypeEnum? DestinationType { get; set; }
    public AdlConfigFileDialerProtocolTypeEnum? Protocol { get; set; }
    public AdlConfigFileDialerCommunicationInterfaceTypeEnum? CommunicationInterface { get; set; }
    public AdlConfigFileDialerProtocolFlavorTypeEnum? ProtocolFlavor { get; set; }
    public AdlConfigFileDialerAddressTypeEnum? AddressType { get; set; }
    public string? Address { get; set; }
    /// <summary>
    /// Port, Callback and GprsModeOfOperation are not nullable, so unset they read as 0 or false.
    /// </summary>
    public int Port { get; set; }
    public AdlConfigFileDialerIpProtocolTypeEnum? IpProtocol { get; set; }
    public string? EmergencyNumber { get; set; }
    public bool Callback { get; set; }
    public bool GprsModeOfOperation { get; set; }
    public string? UserName { get; set; }
    /// <summary>
    /// Null here means no value was set, which differs from zero.
    /// </summary>
    public int? ScaipOnHoldMrqDelayInSeconds { get; set; }
    public int? ScaipOnHoldMrqDurationInMinutes { get; set; }
}
