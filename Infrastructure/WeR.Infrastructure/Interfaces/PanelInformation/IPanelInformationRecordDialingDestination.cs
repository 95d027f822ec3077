/*
 * One dialing destination read from a panel information file. It holds an id, how the panel
 * reaches the destination (type, protocol and flavor, interface, address, port, IP protocol), and
 * call settings such as callback and GPRS mode.
 */
using WeR.Infrastructure.Interfaces.ConfigurationFileCreation;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A dialing destination item of a panel information file.
    /// </summary>
    public interface IPanelInformationRecordDialingDestination
    {
        int Id { get; set; }
        /// <summary>
        /// These enum properties are nullable, so a reader must handle a destination that lacks the
        /// value.
        /// </summary>
        AdlConfigFileDialerDestinationTypeEnum? DestinationType { get; set; }
        AdlConfigFileDialerProtocolTypeEnum? Protocol { get; set; }
        AdlConfigFileDialerCommunicationInterfaceTypeEnum? CommunicationInterface { get; set; }
        AdlConfigFileDialerProtocolFlavorTypeEnum? ProtocolFlavor { get; set; }
        AdlConfigFileDialerAddressTypeEnum? AddressType { get; set; }
        string Address { get; set; }
        int Port { get; set; }
        AdlConfigFileDialerIpProtocolTypeEnum? IpProtocol { get; set; }
        string EmergencyNumber { get; set; }
        bool Callback { get; set; }
        bool GprsModeOfOperation { get; set; }
        string UserName { get; set; }
        int? ScaipOnHoldMrqDelayInSeconds { get; set; }
        int? ScaipOnHoldMrqDurationInMinutes { get; set; }
    }
}
