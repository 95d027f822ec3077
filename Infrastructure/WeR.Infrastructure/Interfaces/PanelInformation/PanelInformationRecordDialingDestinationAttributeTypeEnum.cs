/*
 * Numbers the dialing destination attributes of a panel information file.
 */
namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A dialing destination attribute of a panel information file, by its number.
    /// </summary>
    public enum PanelInformationRecordDialingDestinationAttributeTypeEnum
    {
        /// <summary>
        /// Only Id has an explicit value, and the rest count on from it, so Port is 5, Address is 8
        /// and MaxScaipMessagePriority is 25. Inserting or reordering a member renumbers every
        /// member that follows.
        /// </summary>
        Id = 1,
        DestinationType,
        Protocol,
        CommInterType,
        Port,
        IpProtocol,
        GprsMode,
        Address,
        AddressType,
        Callback,
        AckNackDelayInSeconds,
        AckNackDurationInMinutes,
        UserName,
        ProtocolFlavor,
        EmergencyNumber,
        ModeOfOperation,
        BackupAcknowledgementPersistence,
        PrintConnectedOutput,
        AnswerRingsAndTimeOut,
        Acknowledgement,
        NackOnErrorWithBackupPath,
        NackOnErrorWithoutBackupPath,
        AggregatedMessagesOption,
        DisarmAllTroubleChangeAcknowledgement,
        MaxScaipMessagePriority
    }
}
