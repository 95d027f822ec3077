// Types of BL.Settings.PanelCommandManager.BatchCommandHandler that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Credentials.Login;
using WeR.Infrastructure.Interfaces.Panel.BatchCommandHandler;
using WeR.Infrastructure.Interfaces.PanelCommandSending;
using WeR.Infrastructure.Interfaces.Settings.Adl;
using WeR.Infrastructure.Interfaces.Timer.Analyzer;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    /// <summary>
    /// Declares no members; this and the other empty classes in this file add nothing of their own
    /// to their interfaces.
    /// </summary>
    public class AccountStatusHandler : IAccountStatusHandler
    {
    }

    public class AdlSettingsHandler : IAdlSettingsHandler
    {
    }

    public class AnalyzerLongTermTasksHandler : IAnalyzerLongTermTasksHandler
    {
    }

    public class BatchCommandPanelData : IBatchCommandPanelData
    {
    }

    /// <summary>
    /// The values are implicit, 0 to 3 in declaration order (DataSynchronisation is 0,
    /// SendEventsLogFile is 3), so inserting or reordering members renumbers the ones after them.
    /// The names match the four ...Specific handler classes below.
    /// </summary>
    public enum BatchFilePanelCommandCodesEnum
    {
        DataSynchronisation,
        ModifyPanelTimeZoneData,
        ResetDevice,
        SendEventsLogFile
    }

    public class BatchPanelData : IBatchPanelData
    {
    }

    public class BatchPanelsCollection : IBatchPanelsCollection
    {
    }

    public class DataLostHandler : IDataLostHanlder
    {
    }

    /// <summary>
    /// Implements ILoginResultExt rather than an interface named after itself.
    /// </summary>
    public class OnLoginApiExecutedHandler : ILoginResultExt
    {
    }

    /// <summary>
    /// Four job batch types sit apart, each behind its own interface: a batch item, a message form
    /// of it, a collection of the message form and a collection of batches.
    /// </summary>
    public class PanelBatchCommandJobBatchItem : IPanelBatchCommandJobBatchItem
    {
    }

    public class PanelBatchCommandJobBatchItemForMessage : IPanelBatchCommandJobBatchItemForMessage
    {
    }

    public class PanelBatchCommandJobBatchItemForMessageCollection : IPanelBatchCommandJobBatchItemForMessageCollection
    {
    }

    public class PanelBatchCommandJobBatchesCollection : IPanelBatchCommandJobBatchesCollection
    {
    }

    public class PanelBatchFileHandler : IPanelBatchFileHandler
    {
    }

    /// <summary>
    /// This is the command result item; the configuration-file result item lives in its own file,
    /// with PanelId, AccountNumber and Result.
    /// </summary>
    public class PanelCommandManagerStateHandleResultItemCommand : IPanelCommandManagerStateHandleResultItemCommand
    {
    }

    public class PanelCommandManagerStateHandlerCommand : IPanelCommandManagerStateHandlerCommand
    {
    }

    /// <summary>
    /// One of four classes that share IPanelCommandManagerStateHandlerCommandSpecific, one for each
    /// member of BatchFilePanelCommandCodesEnum; the interface alone does not tell them apart.
    /// </summary>
    public class PanelCommandManagerStateHandlerCommandSpecificDataSynchronisation : IPanelCommandManagerStateHandlerCommandSpecific
    {
    }

    public class PanelCommandManagerStateHandlerCommandSpecificModifyPanelTimeZoneData : IPanelCommandManagerStateHandlerCommandSpecific
    {
    }

    public class PanelCommandManagerStateHandlerCommandSpecificResetDevice : IPanelCommandManagerStateHandlerCommandSpecific
    {
    }

    public class PanelCommandManagerStateHandlerCommandSpecificSendEventsLogFile : IPanelCommandManagerStateHandlerCommandSpecific
    {
    }

    /// <summary>
    /// The ConfigurationFile and Rsu handlers have interfaces of their own, unlike the four
    /// command-specific classes, which share one.
    /// </summary>
    public class PanelCommandManagerStateHandlerConfigurationFile : IPanelCommandManagerStateHandlerConfigurationFile
    {
    }

    public class PanelCommandManagerStateHandlerFactory : IPanelCommandManagerStateHandlerFactory
    {
    }

    public class PanelCommandManagerStateHandlerRsu : IPanelCommandManagerStateHandlerRsu
    {
    }

    /// <summary>
    /// One of three sender classes that share IPanelCommandSenderSpecificMethod; by name they match
    /// the three members of PanelCommandsConfigurationSendingMethodTypesEnum.
    /// </summary>
    public class PanelCommandSenderSpecificMethodSms : IPanelCommandSenderSpecificMethod
    {
    }

    public class PanelCommandSenderSpecificMethodUdpCellular : IPanelCommandSenderSpecificMethod
    {
    }

    public class PanelCommandSenderSpecificMethodUdpEthernet : IPanelCommandSenderSpecificMethod
    {
    }

    public class PanelCommandSendingHandler : IPanelCommandSendingHandler
    {
    }

    public class PanelCommandsConfigurationParameters : IPanelCommandsConfigurationParameters
    {
    }

    public class PanelCommandsConfigurationParametersProvider : IPanelCommandsConfigurationParametersProvider
    {
    }

    /// <summary>
    /// The values are implicit: Sms is 0, UdpCellular is 1 and UdpEthernet is 2. Adding a member
    /// before UdpEthernet would shift its value to 3.
    /// </summary>
    public enum PanelCommandsConfigurationSendingMethodTypesEnum
    {
        Sms,
        UdpCellular,
        UdpEthernet
    }

    public class PanelCommandsConfigurationSendingPriorityParameters : IPanelCommandsConfigurationSendingPriorityParameters
    {
    }

    public class PanelCommandsConfigurationTimeoutParameters : IPanelCommandsConfigurationTimeoutParameters
    {
    }

    /// <summary>
    /// This type is separate from PanelCommandsConfigurationTimeoutParameters above, and it
    /// declares no collection members itself.
    /// </summary>
    public class PanelCommandsConfigurationTimeoutParametersCollection : IPanelCommandsConfigurationTimeoutParametersCollection
    {
    }

    public class PanelSearchHandler : IPanelSearchHandler
    {
    }

    public class PhoneNumberRegistrationHandler : IPhoneNumberRegistrationHandler
    {
    }

    public class TimerJobsHandler : ITimerJobsHandler
    {
    }

    public class UdpCommandsServiceEnabledConfiguration : IUdpCommandsServiceEnabledConfiguration
    {
    }
}
