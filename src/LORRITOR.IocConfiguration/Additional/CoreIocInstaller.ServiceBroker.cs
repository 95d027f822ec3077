/*
 * Registers the message broker's types with the IoC manager, mapping each interface to one
 * concrete class. RegisterServiceBrokerConfiguration covers connection, queue and exchange
 * settings along with publisher persistence. RegisterServiceBroker covers publishers, listeners,
 * message builders, payload types and caches, and it ends by calling RegisterConsumers. Most
 * registrations pass no lifetime and so take the manager's default. Only the publisher persistence
 * and the broker cache are requested as singletons. Types that share one interface, the consumer
 * wrappers and the message consumers, are told apart by a registration name.
 */
using Business.Analysis;
using BL.Communications.CommandMessageConsumer;
using BL.Communications.Sms;
using BL.Communications.Timer;
using BL.Devices.OfflineConsumer;
using BL.Maintenance;
using BL.Maintenance.MaintenanceJobs;
using BL.Maintenance.PushConfig;
using BL.Maintenance.Validation;
using BL.Notifications.AlertMessageConsumer;
using BL.Notifications.ClientUpdates;
using BL.Notifications.NotificationConsumer;
using BL.Notifications.Push.Consumer;
using BL.PanelDetections.ParsingMessageConsumer;
using BL.Parsing.ServerMessages;
using BL.ServiceBroker;
using BL.ServiceBroker.Configuration;
using BL.ServiceBroker.Consumer;
using BL.ServiceBroker.Publisher;
using BL.ServiceBroker.Publisher.Persistence;
using BL.ServiceBroker.ServerMessage;
using BL.ServiceBroker.ServerMessage.Payload;
using BL.ServiceBroker.ServerMessage.Payload.TimerJob;
using BL.Settings.FtpManager;
using BL.Settings.PanelCommandManager;
using LORRITOR.Zeus.Core.Model.Ioc;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Managment;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using ServiceBroker.Infrastructure.Interfaces.Publisher;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Maintenance;
using WeR.Infrastructure.Interfaces.ServiceBroker;

namespace LORRITOR.IocConfiguration.Additional
{
    public partial class CoreIocInstaller : IContainerFactory
    {
        /// <summary>
        /// Registers the settings objects the broker reads: the connection factory, queue and
        /// exchange configurations, and connection management parameters. It also registers the
        /// publisher persistence and one payload type.
        /// </summary>
        private void RegisterServiceBrokerConfiguration(IIocManager iocManager)
        {
            // Each configuration mapping passes no lifetime, so it is resolved under the manager's
            // default rather than as a shared instance.
            iocManager.RegisterType<IConnectionFactoryConfiguration, ConnectionFactoryConfiguration>();
            iocManager.RegisterType<IQueueConfiguration, QueueConfiguration>();
            iocManager.RegisterType<IExchangeDlxConfiguration, ExchangeDlxConfiguration>();
            iocManager.RegisterType<IExchangePubConfiguration, ExchangePubConfiguration>();
            iocManager.RegisterType<IExchangeSubConfiguration, ExchangeSubConfiguration>();
            iocManager.RegisterType<IPaganiniConnectionManagmentParameters, PaganiniConnectionManagmentParameters>();
            
            // Requested as a singleton, so every component that resolves publisher persistence
            // receives one instance and shares whatever state it holds. Dropping the lifetime
            // argument would fall back to the default and could give each resolver its own copy.
            iocManager.RegisterType<IServiceBrokerPublisherPersistence, ServiceBrokerPublisherPersistence>(IocRegistrationLifetime.Singleton);
            // This payload mapping sits here, not with the payload list in RegisterServiceBroker.
            // Either place works for a lookup by interface, because registration order matters
            // only for what is registered before resolution.
            iocManager.RegisterType<ICaregiverGroupsServerMessagePayload, CaregiverGroupsServerMessagePayload>();
        }

        /// <summary>
        /// Registers the publish and consume pipeline: publishers, the queue consumer listener,
        /// wrapper and listener managers, message builders and factories, and every payload type.
        /// It finishes with the consumers, so this one call registers all of them.
        /// </summary>
        private void RegisterServiceBroker(IIocManager iocManager)
        {
            // Publisher, consumer and publisher proxy mappings come first. The managers and
            // wrappers below depend on these interfaces, although registration order alone does
            // not enforce that.
            iocManager.RegisterType<IPaganiniPublisher, PaganiniPublisher>();
            iocManager.RegisterType<IPaganiniConsumer, PaganiniConsumer>();
            iocManager.RegisterType<IPaganiniPublisherProxyManaged, PaganiniPublisherProxy>();
            iocManager.RegisterType<IQueuePublisher, QueuePublisher>();
            iocManager.RegisterType<IQueueConsumerListener, ConsumerListener>();

            // The wrapper manager is registered by interface. The two wrapper implementations
            // below share one interface, so each must be resolved by its name.
            iocManager.RegisterType<IBlServiceBrokerMessageConsumerWrapperManager, BlServiceBrokerMessageConsumerWrapperManager>();
            // The registration key is the class name taken from typeof(...).Name, so renaming the
            // class changes the key. A lookup that uses a literal string such as
            // "SingleConsumerBlServiceBrokerWrapper" would then no longer match.
            iocManager.RegisterType<IBlServiceBrokerMessageConsumerWrapper, SingleConsumerBlServiceBrokerWrapper>(typeof(SingleConsumerBlServiceBrokerWrapper).Name);
            // Same interface as the single-consumer wrapper, keyed by its own class name. If both
            // used the same key, a name lookup could not separate them.
            iocManager.RegisterType<IBlServiceBrokerMessageConsumerWrapper, MultiConsumerBlServiceBrokerWrapper>(typeof(MultiConsumerBlServiceBrokerWrapper).Name);
            iocManager.RegisterType<IListenerManager, ListenerManager>();
            iocManager.RegisterType<IPublisherManager, PublisherManager>();
            iocManager.RegisterType<IQueueConfigurationLoader, QueueConfigurationLoader>();

            // The server message builder and the payload factory are registered next to each
            // other. The payload mappings that follow are the types these interfaces can be asked
            // to produce through the container.
            iocManager.RegisterType<IServerMessageBuilder, ServerMessageBuilder>();
            iocManager.RegisterType<IServerMessagePayloadFactory, ServerMessagePayloadFactory>();

            // --- payload serverMessages
            iocManager.RegisterType<INotificationMessagePayload, NotificationMessagePayload>();

            // Each payload interface maps to exactly one concrete class under the default
            // lifetime. A payload interface left out of this list cannot be resolved from the
            // container.
            iocManager.RegisterType<IActivitiesByteServerMessagePayload, ActivitiesByteServerMessagePayload>();
            iocManager.RegisterType<IAlertByteServerMessagePayload, AlertByteServerMessagePayload>();
            iocManager.RegisterType<IAlertServerMessagePayload, AlertServerMessagePayload>();
            iocManager.RegisterType<IAlertVideoServerMessagePayload, AlertVideoServerMessagePayload>();
            iocManager.RegisterType<IAlertRtProcServerMessagePayload, AlertRtProcServerMessagePayload>();
            iocManager.RegisterType<IAlertManualMessagePayload, AlertManualMessagePayload>();
            iocManager.RegisterType<IPanelInformationRecordsByteServerMessagePayload, PanelInformationRecordsByteServerMessagePayload>();
            iocManager.RegisterType<IUsmProtocolByteServerMessagePayload, UsmProtocolByteServerMessagePayload>();
            iocManager.RegisterType<IPanelGroupsServerMessagePayload, PanelGroupsServerMessagePayload>();
            iocManager.RegisterType<IPushNotificationPanelGroupsServerMessagePayload, PushNotificationPanelGroupsServerMessagePayload>();
            iocManager.RegisterType<IPushNotificationFeedbackServerMessagePayload, PushNotificationFeedbackServerMessagePayload>();
            iocManager.RegisterType<IPostponedServerMessagePayload, PostponedServerMessagePayload>();
            iocManager.RegisterType<IHeartBeatServerMessagePayload, HeartBeatServerMessagePayload>();
            iocManager.RegisterType<IEupHealthCareServerMessagePayload, EupHealthCareServerMessagePayload>();
            iocManager.RegisterType<IEupBumblebeeServerMessagePayload, EupBumblebeeServerMessagePayload>();
            iocManager.RegisterType<IActivitiesServerMessagePayload, ActivitiesServerMessagePayload>();
            iocManager.RegisterType<IActivitiesServerMessagePayloadSingleActivity, ActivitiesServerMessagePayloadSingleActivity>();
            iocManager.RegisterType<IAnalyzerPanelGroupsServerMessagePayload, AnalyzerPanelGroupsServerMessagePayload>();
            iocManager.RegisterType<IPushConfigPanelGroupsServerMessagePayload, PushConfigPanelGroupsServerMessagePayload>();
            iocManager.RegisterType<IPushConfigPanelStateServerMessagePayload, PushConfigPanelStateServerMessagePayload>();
            iocManager.RegisterType<IPushConfigFileGenerationServerMessagePayload, PushConfigFileGenerationServerMessagePayload>();
            iocManager.RegisterType<IModifyPanelTimeZoneDataCommandPayload, ModifyPanelTimeZoneDataCommandPayload>();
            iocManager.RegisterType<IServerEventServerMessagePayload, ServerEventServerMessagePayload>();
            iocManager.RegisterType<IKafkaMessageServerMessagePayload, KafkaMessageServerMessagePayload>();
            iocManager.RegisterType<IPersMessageServerMessagePayload, PersMessageServerMessagePayload>();
            iocManager.RegisterType<ICommandSendingToPanelMessagePayload, CommandSendingToPanelMessagePayload>();
            iocManager.RegisterType<ISmsMessagePayload, SmsMessagePayload>();
            iocManager.RegisterType<ITimerJobMessagePayload, TimerJobMessagePayload>();
            iocManager.RegisterType<IFtpManagerJobServerMessagePayload, FtpManagerJobServerMessagePayload>();
            iocManager.RegisterType<IPanelCommandManagerServerMessagePayload, PanelCommandManagerServerMessagePayload>();
            iocManager.RegisterType<IMaintenanceJobServerMessagePayload, MaintenanceJobServerMessagePayload>();
            
            // The maintenance task data mapping is placed among the payloads but is not named as a
            // payload type.
            iocManager.RegisterType<IMaintenanceTasksData, MaintenanceTasksData>();

            // Requested as a singleton so that every consumer and publisher resolving the broker
            // cache shares one instance. Under the default lifetime, entries cached by one
            // component might not be visible to another.
            iocManager.RegisterType<IServiceBrokerCache, ServiceBrokerCache>(IocRegistrationLifetime.Singleton);

            // The validator for messages sent from a panel is registered here for whichever broker
            // components resolve it.
            iocManager.RegisterType<IAdlSendMessageFromPanelValidator, AdlSendMessageFromPanelValidator>();

            // The server message factory is registered last among the pipeline types, just before
            // the consumers.
            iocManager.RegisterType<IServerMessageFactory, ServerMessageFactory>();

            RegisterConsumers(iocManager);
        }

        /// <summary>
        /// Registers fifteen consumers against the same consumer interface. Each is keyed by the
        /// RegistrationName constant declared on its own class, so one can be resolved by name. Two
        /// classes whose constants held the same value could not be told apart by that name.
        /// </summary>
        private void RegisterConsumers(IIocManager iocManager)
        {
            // consumers
            iocManager.RegisterType<IServiceBrokerMessageConsumer, SmsMessageSenderConsumer>(SmsMessageSenderConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, PanelOfflineConsumer>(PanelOfflineConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, PanelCommandMessageConsumer>(PanelCommandMessageConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, ParserMessageConsumer>(ParserMessageConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, MaintenanceJobConsumer>(MaintenanceJobConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, PushConfigTaskReaderServiceConsumer>(PushConfigTaskReaderServiceConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, FileGenerationTaskReaderServiceConsumer>(FileGenerationTaskReaderServiceConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, FtpManagerJobConsumer>(FtpManagerJobConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, PanelCommandManagerJobConsumer>(PanelCommandManagerJobConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, PushNotificationGroupDispatchMessageConsumer>(PushNotificationGroupDispatchMessageConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, AlertHandlerMessageConsumer>(AlertHandlerMessageConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, NotificationHandlerConsumer>(NotificationHandlerConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, TimerServiceExecutorConsumer>(TimerServiceExecutorConsumer.RegistrationName);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, ClientUpdatesConsumer>(ClientUpdatesConsumer.RegistrationName);
            // The analysis consumer is the final registration that RegisterServiceBroker performs,
            // since RegisterConsumers is its last call.
            iocManager.RegisterType<IServiceBrokerMessageConsumer, AnalysisConsumer>(AnalysisConsumer.RegistrationName);
        }
    }
}
