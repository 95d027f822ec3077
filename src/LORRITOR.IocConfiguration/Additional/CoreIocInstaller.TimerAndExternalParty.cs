/*
 * Maps service interfaces to their implementations through an IIocManager. The mappings cover
 * timer jobs and their parameters, external-party credentials and session tokens, a web API
 * command executor, and daily report building. Each of the four private methods only calls
 * RegisterType on the manager it is given, so they share no state beyond that manager. Where
 * several classes serve one interface, they are told apart by a string key. Timer jobs and
 * parameters are keyed with nameof, and session token parameters, change-password handling and
 * report builders with an enum member's ToString. Renaming the class, interface or enum member
 * therefore changes the string the mapping is stored under.
 */
using BL.Credentials.ExternalParty;
using BL.Maintenance.Timer.Jobs;
using BL.Maintenance.Timer.Jobs.Analyzer.AnalyzerClusterAdlJob;
using BL.Maintenance.Timer.Jobs.Analyzer.AnalyzerLongTerm;
using BL.Maintenance.Timer.Jobs.Base;
using BL.Maintenance.Timer.Jobs.FtpManager;
using BL.Maintenance.Timer.Jobs.Maintenance;
using BL.Maintenance.Timer.Jobs.PairedDeviceOfflineJob;
using BL.Maintenance.Timer.Jobs.PanelCommandManager;
using BL.Maintenance.Timer.Jobs.PanelOfflineAdlJob;
using BL.Maintenance.Timer.Jobs.PushConfigurationTaskReaderAdlJob;
using BL.Maintenance.Timer.Jobs.PushNotification;
using BL.Maintenance.Timer.Jobs.StoreProcJob;
using BL.Reports.AdlProDayStoryReport;
using LORRITOR.API.Service.Facade;
using LORRITOR.Zeus.Core.Model.Ioc;
using WeR.DataAccess.ADLReportDA;
using WeR.DataAccess.StepCountReport;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.ExternalParties.Twilio;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.Bralatra;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.IxbeNex;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.PhoneRegistration;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.WithDevice;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Bralatra;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.IxbeNex;
using WeR.Infrastructure.Interfaces.ExternalParty.Handlers;
using WeR.Infrastructure.Interfaces.ExternalParty.Twilio;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using WeR.Infrastructure.Interfaces.Timer;
using WeR.Infrastructure.Interfaces.Timer.Analyzer;
using WeR.Infrastructure.Interfaces.Timer.FtpManager;
using WeR.Infrastructure.Interfaces.Timer.Maintenance;
using WeR.Infrastructure.Interfaces.Timer.PairedDeviceOfflineJob;
using WeR.Infrastructure.Interfaces.Timer.PanelCommandManager;
using WeR.Infrastructure.Interfaces.Timer.PanelOffline;
using WeR.Infrastructure.Interfaces.Timer.PushConfiguration;
using WeR.Infrastructure.Interfaces.Timer.PushNotification;
using WeR.Infrastructure.Interfaces.Timer.StoreProcJob;
using WeR.Infrastructure.Reports;

namespace LORRITOR.IocConfiguration.Additional
{
    public partial class CoreIocInstaller : IContainerFactory
    {
        /// <summary>
        /// Registers the timer machinery in three groups: one keyed ITimerJob per job class, one
        /// keyed ITimerJobParameters per parameter class, then the dynamic parameters, state, timer
        /// and scheduler types.
        /// </summary>
        private void RegisterTimer(IIocManager iocManager)
        {
            // TimerJobBaseInfo is the only unkeyed mapping of its interface here, so it is the one
            // registration for ITimerJobBaseInfo.
            iocManager.RegisterType<ITimerJobBaseInfo, TimerJobBaseInfo>();
            // All the job registrations share the service type ITimerJob, so the key is the only
            // thing separating them. nameof(PanelOfflineAdlTimerJob) gives the plain string
            // "PanelOfflineAdlTimerJob", and two jobs given the same nameof string would share one
            // key.
            iocManager.RegisterType<ITimerJob, PanelOfflineAdlTimerJob>(nameof(PanelOfflineAdlTimerJob));
            iocManager.RegisterType<ITimerJob, AnalyzerClusterAdlTimerJob>(nameof(AnalyzerClusterAdlTimerJob));
            iocManager.RegisterType<ITimerJob, PushConfigurationTaskReaderAdlTimerJobPro>(nameof(PushConfigurationTaskReaderAdlTimerJobPro));
            iocManager.RegisterType<ITimerJob, PushConfigurationTaskReaderAdlTimerJobFamily>(nameof(PushConfigurationTaskReaderAdlTimerJobFamily));
            iocManager.RegisterType<ITimerJob, PushConfigurationTaskReaderAdlTimerJobPers>(nameof(PushConfigurationTaskReaderAdlTimerJobPers));
            iocManager.RegisterType<ITimerJob, AnalyzerLongTermTasksJob>(nameof(AnalyzerLongTermTasksJob));
            iocManager.RegisterType<ITimerJob, ActivityProcessMaintenanceTimerJob>(nameof(ActivityProcessMaintenanceTimerJob));
            iocManager.RegisterType<ITimerJob, PushNotificationGroupDispatchAdlTimerJob>(nameof(PushNotificationGroupDispatchAdlTimerJob));
            iocManager.RegisterType<ITimerJob, PushNotificationFeedbackAdlTimerJob>(nameof(PushNotificationFeedbackAdlTimerJob));
            iocManager.RegisterType<ITimerJob, StoreProcTimerJob>(nameof(StoreProcTimerJob));
            iocManager.RegisterType<ITimerJob, PairedDeviceOfflineTimerJob>(nameof(PairedDeviceOfflineTimerJob));
            iocManager.RegisterType<ITimerJob, PushNotificationGroupDispatchUmbrellaTimerJob>(nameof(PushNotificationGroupDispatchUmbrellaTimerJob));
            iocManager.RegisterType<ITimerJob, FtpManagerTimerJobFileUpdater>(nameof(FtpManagerTimerJobFileUpdater));
            iocManager.RegisterType<ITimerJob, FtpManagerTimerJobFileCleaner>(nameof(FtpManagerTimerJobFileCleaner));
            iocManager.RegisterType<ITimerJob, FtpManagerTimerJobFileSetter>(nameof(FtpManagerTimerJobFileSetter));
            iocManager.RegisterType<ITimerJob, PanelCommandManagerTimerJob>(nameof(PanelCommandManagerTimerJob));
            iocManager.RegisterType<ITimerJob, MaintenanceTimerJob>(nameof(MaintenanceTimerJob));

            // Parameter keys use the interface name rather than the class name.
            // TimerJobPanelOfflineParameters is stored under "ITimerJobPanelOfflineParameters",
            // while its service type stays the shared ITimerJobParameters. The first entry's key,
            // "ITimerJobParameters", is the same as its service interface name.
            iocManager.RegisterType<ITimerJobParameters, TimerJobParameters>(nameof(ITimerJobParameters));
            iocManager.RegisterType<ITimerJobParameters, TimerJobPanelOfflineParameters>(nameof(ITimerJobPanelOfflineParameters));
            iocManager.RegisterType<ITimerJobParameters, TimerJobAnalyzerClusterParameters>(nameof(ITimerJobAnalyzerClusterParameters));
            iocManager.RegisterType<ITimerJobParameters, TimerJobPushConfigurationTaskReaderParameters>(nameof(ITimerJobPushConfigurationTaskReaderParameters));
            iocManager.RegisterType<ITimerJobParameters, TimerJobAnalyzerLongTermTasksParameters>(nameof(ITimerJobAnalyzerLongTermTasksParameters));
            // The key is "IActivityProcessMaintenanceTimerJobParameters", taken from the interface
            // and not from the ActivityProcessMaintenanceTimerJobParameters class.
            iocManager.RegisterType<ITimerJobParameters, ActivityProcessMaintenanceTimerJobParameters>(nameof(IActivityProcessMaintenanceTimerJobParameters));
            iocManager.RegisterType<ITimerJobParameters, TimerJobPushNotificationGroupDispatchParameters>(nameof(ITimerJobPushNotificationGroupDispatchParameters));
            iocManager.RegisterType<ITimerJobParameters, TimerJobPushNotificationFeedbackParameters>(nameof(ITimerJobPushNotificationFeedbackParameters));
            iocManager.RegisterType<ITimerJobParameters, TimerJobStoreProcParameters>(nameof(ITimerJobStoreProcParameters));
            iocManager.RegisterType<ITimerJobParameters, TimerJobPairedDeviceOfflineParameters>(nameof(ITimerJobPairedDeviceOfflineParameters));
            iocManager.RegisterType<ITimerJobParameters, FtpManagerTimerJobParameters>(nameof(IFtpManagerTimerJobParameters));
            iocManager.RegisterType<ITimerJobParameters, PanelCommandManagerTimerJobParameters>(nameof(IPanelCommandManagerTimerJobParameters));
            // The key here is "IParametersMaintenanceTimerJob", so the maintenance job's
            // parameters are found under that string, not under anything built from
            // MaintenanceTimerJob.
            iocManager.RegisterType<ITimerJobParameters, ParametersMaintenanceTimerJob>(nameof(IParametersMaintenanceTimerJob));


            // Only one class serves ITimerJobDynamicParameters, but it is still keyed, under its
            // own interface name "ITimerJobDynamicParameters".
            iocManager.RegisterType<ITimerJobDynamicParameters, TimerJobDynamicParameters>(nameof(ITimerJobDynamicParameters));
            // The state item, state item with id and state types are unkeyed, one implementation
            // each.
            iocManager.RegisterType<ITimerJobStateItem, TimerJobStateItem>();
            iocManager.RegisterType<ITimerJobStateItemWithId, TimerJobStateItemWithId>();
            iocManager.RegisterType<ITimerJobState, TimerJobState>();
            // The timer and scheduler come last in the method and are unkeyed single mappings.
            iocManager.RegisterType<ITimerEngineTimer, TimerEngineTimer>();
            iocManager.RegisterType<ITimerEngineScheduler, TimerEngineScheduler>();
        }

		/// <summary>
		/// Registers external-party credential handlers, request dispatchers, configuration
		/// parameters and session token parameters provider by provider. Each of the six session
		/// token parameter classes is registered twice. One mapping is unkeyed under its own
		/// provider-specific interface. The other is under the shared
		/// IExternalPartySessionTokenParameters, keyed by the provider's
		/// AuthenticationProviderTypesEnum member name.
		/// </summary>
		private void RegisterExternalParty(IIocManager iocManager)
		{
			// TimeRange is an unkeyed single mapping placed at the start of this method.
			iocManager.RegisterType<ITimeRange, TimeRange>();
			iocManager.RegisterType<IExternalPartyCredentialsHandlerIxbeNex, ExternalPartyCredentialsHandlerIxbeNex>();
			iocManager.RegisterType<IExternalPartyRequestDispatcherIxbeNex, ExternalPartyRequestDispatcherIxbeNex>();
			iocManager.RegisterType<IExternalPartyCredentialsValidator, ExternalPartyCredentialsValidator>();

			// The key is the enum member name, so
			// AuthenticationProviderTypesEnum.ExternalParty.ToString() yields "ExternalParty" for
			// the default parameters.
			iocManager.RegisterType<IExternalPartySessionTokenParameters, ExternalPartySessionTokenParametersDefault>(AuthenticationProviderTypesEnum.ExternalParty.ToString());
			iocManager.RegisterType<IExternalPartySessionTokenParametersDefault, ExternalPartySessionTokenParametersDefault>();

			iocManager.RegisterType<IExternalPartySessionTokenParameters, ExternalPartySessionTokenParametersIxbeNex>(AuthenticationProviderTypesEnum.ExternalPartyIxbeNex.ToString());
			iocManager.RegisterType<IExternalPartySessionTokenParameters, ExternalPartySessionTokenParametersTorviDex>(AuthenticationProviderTypesEnum.ExternalPartyTorviDex.ToString());
			iocManager.RegisterType<IExternalPartySessionTokenParametersIxbeNex, ExternalPartySessionTokenParametersIxbeNex>();
			iocManager.RegisterType<IExternalPartyIxbeNexConfigurationParameters, ExternalPartyIxbeNexConfigurationParameters>();

			iocManager.RegisterType<IExternalPartyWithDeviceConfigurationParameters, ExternalPartyWithDeviceConfigurationParameters>();
			iocManager.RegisterType<IExternalPartyCredentialsHandlerWithDevice, ExternalPartyCredentialsHandlerWithDevice>();
			// The WithDevice provider follows the same pair pattern, keyed
			// "ExternalPartyWithDevice" under the shared interface and unkeyed under
			// IExternalPartySessionTokenParametersWithDevice.
			iocManager.RegisterType<IExternalPartySessionTokenParameters, ExternalPartySessionTokenParametersWithDevice>(AuthenticationProviderTypesEnum.ExternalPartyWithDevice.ToString());
			iocManager.RegisterType<IExternalPartySessionTokenParametersWithDevice, ExternalPartySessionTokenParametersWithDevice>();

			// Bralatra Start
			iocManager.RegisterType<IExternalPartyCredentialsHandlerTorviDex, ExternalPartyCredentialsHandlerTorviDex>();
			// This is the only registration in the file that passes an explicit lifetime,
			// Transient. Every other call relies on whatever lifetime RegisterType applies when
			// none is given.
			iocManager.RegisterType<IExternalPartyAuthenticationCacheTorviDex, ExternalPartyAuthenticationCacheTorviDex>(iocRegistrationLifetime: IocRegistrationLifetime.Transient);
			iocManager.RegisterType<IExternalPartyTorviDexConfigurationParameters, ExternalPartyTorviDexConfigurationParameters>();
			iocManager.RegisterType<IExternalPartySessionTokenParametersTorviDex, ExternalPartySessionTokenParametersTorviDex>();
			iocManager.RegisterType<IExternalPartyRequestDispatcherTorviDex, ExternalPartyRequestDispatcherTorviDex>();
			iocManager.RegisterType<IExternalPartyChangePasswordHandler, ExternalPartyCredentialsHandlerTorviDex>(AuthenticationProviderTypesEnum.ExternalPartyTorviDex.ToString());
			// Bralatra End

			// TWILIO Start
			iocManager.RegisterType<ITwilioHandler, TwilioHandler>();
			// TWILIO End

			// PhoneRegistration Start
			iocManager.RegisterType<IExternalPartyCredentialsHandlerPhoneRegistration, ExternalPartyCredentialsHandlerPhoneRegistration>();
			// The PhoneRegistration provider registers its configuration parameters unkeyed, just
			// like the IxbeNex, WithDevice and TorviDex providers.
			iocManager.RegisterType<IExternalPartyPhoneRegistrationConfigurationParameters, ExternalPartyPhoneRegistrationConfigurationParameters>();
			iocManager.RegisterType<IExternalPartySessionTokenParametersPhoneRegistration, ExternalPartySessionTokenParametersPhoneRegistration>();
			// The key "ExternalPartyPhoneRegistration" must stay different from the Temp key
			// below, since both classes share the service type
			// IExternalPartySessionTokenParameters.
			iocManager.RegisterType<IExternalPartySessionTokenParameters, ExternalPartySessionTokenParametersPhoneRegistration>(AuthenticationProviderTypesEnum.ExternalPartyPhoneRegistration.ToString());
			// PhoneRegistration End



			iocManager.RegisterType<IExternalPartyCredentialsHandlerPhoneRegistrationTemp, ExternalPartyCredentialsHandlerPhoneRegistrationTemp>();
			// The Temp provider mirrors PhoneRegistration with its own handler, configuration and
			// session token interfaces.
			iocManager.RegisterType<IExternalPartyPhoneRegistrationTempConfigurationParameters, ExternalPartyPhoneRegistrationTempConfigurationParameters>();
			iocManager.RegisterType<IExternalPartySessionTokenParametersPhoneRegistrationTemp, ExternalPartySessionTokenParametersPhoneRegistrationTemp>();
			// The key is "ExternalPartyPhoneRegistrationTemp", taken from its own enum member.
			iocManager.RegisterType<IExternalPartySessionTokenParameters, ExternalPartySessionTokenParametersPhoneRegistrationTemp>(AuthenticationProviderTypesEnum.ExternalPartyPhoneRegistrationTemp.ToString());
		}



		#region Communication


		/// <summary>
		/// Maps the facade command executor interface to CommandsExecutor, the only registration in
		/// this method.
		/// </summary>
		private void RegisterWebApi(IIocManager iocManager)
		{
			iocManager.RegisterType<IFacadeCommandsExecutor, CommandsExecutor>();
		}

		/// <summary>
		/// Registers the day story report data access, the Pro and Family day story builders, the
		/// event, cluster and panel data types with their collections, and the daily raw data
		/// builders.
		/// </summary>
		private void RegisterBlReports(IIocManager iocManager)
		{
			iocManager.RegisterType<IAdlProDayStoryReportDataAccess, AdlProDayStoryReportDataAccess>();
			// Each collection interface and its element interface are both registered, as with the
			// configuration collection here and the out-of-home and lost event types below.
			iocManager.RegisterType<IActivityDeviceLogicConfigurationCollection, ActivityDeviceLogicConfigurationCollection>();
			iocManager.RegisterType<IActivityDeviceLogicConfiguration, ActivityDeviceLogicConfiguration>();
			iocManager.RegisterType<IAdlProDayStoryReportBuilder, AdlProDayStoryReportBuilder>();
			iocManager.RegisterType<IAdlFamilyDayStoryReportBuilder, AdlFamilyDayStoryReportBuilder>();
			iocManager.RegisterType<IEventData, EventData>();
			iocManager.RegisterType<IClusterData, ClusterData>();
			iocManager.RegisterType<IEventDataOutOfHome, EventDataOutOfHome>();
			iocManager.RegisterType<IEventDataLost, EventDataLost>();
			iocManager.RegisterType<IEventDataUnknown, EventDataUnknown>();
			iocManager.RegisterType<IOutOfHomeCollection, OutOfHomeCollection>();
			iocManager.RegisterType<IEventDataLostCollection, EventDataLostCollection>();
			iocManager.RegisterType<IPanelCombinedInstalltion, PanelCombinedInstalltion>();
			iocManager.RegisterType<IPanelCombinedInstalltionCollection, PanelCombinedInstalltionCollection>();
			iocManager.RegisterType<IDailyReportActivityCollection, DailyReportActivityCollection>();
			iocManager.RegisterType<IDailyReportClusterCollection, DailyReportClusterCollection>();
			iocManager.RegisterType<IDailyReportUnknownClusterCollection, DailyReportUnknownClusterCollection>();
			iocManager.RegisterType<IDailyReportDataCalculated, DailyReportDataCalculated>();
			iocManager.RegisterType<IDailyReportRawData, DailyReportRawData>();
			iocManager.RegisterType<IPanelData, PanelData>();

			// Two builders share IAdlProDailyReportRawDataCollectionReportBuilder and are keyed by
			// DailyReportDisplayTypesEnum names, "Basic" for this one and "FullMultiDay" for the
			// next.
			iocManager.RegisterType<IAdlProDailyReportRawDataCollectionReportBuilder, DailyReportRawDataCollectionBasicDailyReportBuilder>(DailyReportDisplayTypesEnum.Basic.ToString());
			iocManager.RegisterType<IAdlProDailyReportRawDataCollectionReportBuilder, DailyReportRawDataCollectionFullMultiDayReportBuilder>(DailyReportDisplayTypesEnum.FullMultiDay.ToString());
			// The Family raw data builder has its own interface with one implementation, so it is
			// registered without a key.
			iocManager.RegisterType<IAdlFamilyDailyReportRawDataCollectionReportBuilder, DailyReportRawDataCollectionFamilyFullMultiDayReportBuilder>();
		}

		#endregion
	}

}
