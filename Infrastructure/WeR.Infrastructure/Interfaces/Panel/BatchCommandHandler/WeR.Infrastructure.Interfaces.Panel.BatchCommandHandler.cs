// Types of WeR.Infrastructure.Interfaces.Panel.BatchCommandHandler that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Panel.BatchCommandHandler
{
    /// <summary>
    /// Declares no members, so an object resolved through it can't be used through this type
    /// without a cast.
    /// </summary>
    public interface IAccountStatusHandler
    {
    }

    public interface IBatchCommandPanelData
    {
    }

    public interface IBatchPanelData
    {
    }

    /// <summary>
    /// Not derived from IEnumerable or any list type, so it can't be iterated or counted through
    /// this type; the same holds for the other collection-named interfaces here.
    /// </summary>
    public interface IBatchPanelsCollection
    {
    }

    public interface IMaintenanceHandler
    {
    }

    public interface INotificationEventHandler
    {
    }

    public interface IPanelBatchCommandJobBatchItem
    {
    }

    /// <summary>
    /// Separate from IPanelBatchCommandJobBatchItem: neither inherits the other, so a class meant
    /// for both must implement both.
    /// </summary>
    public interface IPanelBatchCommandJobBatchItemForMessage
    {
    }

    public interface IPanelBatchCommandJobBatchItemForMessageCollection
    {
    }

    public interface IPanelBatchCommandJobBatchesCollection
    {
    }

    public interface IPanelBatchFileHandler
    {
    }

    public interface IPanelCommandManagerStateHandleResultItemCommand
    {
    }

    public interface IPanelCommandManagerStateHandlerCommand
    {
    }

    public interface IPanelCommandManagerStateHandlerCommandSpecific
    {
    }

    public interface IPanelCommandManagerStateHandlerConfigurationFile
    {
    }

    /// <summary>
    /// Any class can implement an empty interface, so nothing here limits what gets registered
    /// under it.
    /// </summary>
    public interface IPanelCommandManagerStateHandlerFactory
    {
    }

    public interface IPanelCommandManagerStateHandlerRsu
    {
    }

    public interface IPanelCommandSenderSpecificMethod
    {
    }

    public interface IPanelCommandSendingHandler
    {
    }

    public interface IPanelCommandsConfigurationParameters
    {
    }

    public interface IPanelCommandsConfigurationParametersProvider
    {
    }

    public interface IPanelCommandsConfigurationTimeoutParameters
    {
    }

    public interface IPanelCommandsConfigurationTimeoutParametersCollection
    {
    }

    public interface IPanelDataFileHandler
    {
    }

    public interface IPanelSearchHandler
    {
    }

    public interface IPhoneNumberRegistrationHandler
    {
    }

    public interface IResidentHourlyStepRecordHandler
    {
    }

    public interface ITimerJobsHandler
    {
    }

    /// <summary>
    /// Declares no members; adding one means every class registered under it must implement it.
    /// </summary>
    public interface IUdpCommandsServiceEnabledConfiguration
    {
    }
}
