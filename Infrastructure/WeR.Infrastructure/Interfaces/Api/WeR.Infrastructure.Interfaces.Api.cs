// Types of WeR.Infrastructure.Interfaces.Api that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Api
{
    /// <summary>
    /// Declares no members, so code that holds this type can call nothing on it; the same holds for
    /// every interface in this file.
    /// </summary>
    public interface IActivityIndexContainer
    {
    }

    public interface IActivityIndexItem
    {
    }

    public interface IActivityProcessJobCollection
    {
    }

    public interface IActivityProcessJobItem
    {
    }

    public interface IAdlSendMessageFromPanelValidator
    {
    }

    public interface IAlertFilterConfigDataAccess
    {
    }

    public interface IAllowedActionsValidatorHandler
    {
    }

    public interface IBatchesFilter
    {
    }

    public interface ICrcLib
    {
    }

    public interface ICrcValidator
    {
    }

    /// <summary>
    /// The name keeps the spelling Hanlder, as IOutOfHomeHanlder does; any reference by name must
    /// match it exactly.
    /// </summary>
    public interface IDataLostHanlder
    {
    }

    public interface IDataLostPeriod
    {
    }

    public interface IEndPointPersistor
    {
    }

    public interface ILanguage
    {
    }

    public interface IOOHBlock
    {
    }

    public interface IOOHData
    {
    }

    /// <summary>
    /// It has no members now, so adding one obliges every class that implements it to supply that
    /// member.
    /// </summary>
    public interface IOrder
    {
    }

    public interface IPhoneNumberRegistrationDataAccess
    {
    }

    public interface IPhoneNumberRegistrationWithCodeResult
    {
    }

    public interface IPhoneRegistrationValidator
    {
    }

    /// <summary>
    /// The Epa compliance record, its data access and its handler are three separate empty types;
    /// none of them derives from another.
    /// </summary>
    public interface IResidentHourlyEpaComplianceRecord
    {
    }

    public interface IResidentHourlyEpaComplianceRecordsDataAccess
    {
    }

    public interface IResidentHourlyEpaComplianceRecordsHandler
    {
    }

    public interface IResidentHourlyStep
    {
    }

    public interface IResidentHourlyStepRecordDataAccess
    {
    }

    public interface IStepCountInformation
    {
    }
}
