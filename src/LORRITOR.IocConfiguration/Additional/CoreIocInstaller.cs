/*
 * Wires the event uploader's services into the IoC container, as one part of a partial installer
 * whose Register entry point runs a fixed sequence of registration groups. The event uploader
 * group maps interfaces to concrete types: panel cache and data access, subscriber management
 * through open generic types, service broker consumers, and named sets of formatters, transmitters
 * and filters. Several services get more than one implementation, each under its own name, so
 * callers must pick one by name rather than by type alone.
 */
using LORRITOR.Zeus.Core.Model.Ioc;

using LORRITOR.EventUploader.BE.Consumer.Ext;
using LORRITOR.EventUploader.Infrastructure.Interfaces;
using WeR.DataAccess.EventUploader;
using WeR.Infrastructure.Interfaces.EventUploader;
using LORRITOR.EventUploader.BE.PanelCache;
using LORRITOR.EventUploader.BE.Serialization;
using LORRITOR.EventUploader.BE.Consumer;
using WeR.Infrastructure.Communication.EventUploader;
using LORRITOR.EventUploader.Extensions;
using LORRITOR.EventUploader.Common.Interfaces;
using LORRITOR.EventUploader.BE;
using LORRITOR.EventUploader.Formatters.AhRawData;
using LORRITOR.EventUploader.Formatters.EupHcEventsApi;
using LORRITOR.EventUploader.Formatters.Affiliated;
using LORRITOR.EventUploader.Formatters.Answerlink;
using LORRITOR.EventUploader.Transmitters.Affiliated;
using LORRITOR.EventUploader.Transmitters.Email;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Extentions;
using LORRITOR.EventUploader.Filters.MobileWhiteListFilter;
using LORRITOR.EventUploader.Filters.AlarmReceiverEventStatusFilter;
using LORRITOR.EventUploader.Filters.AgeFilter;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using BL.ServiceBroker.ServerMessage.Payload.Eup;

namespace LORRITOR.IocConfiguration.Additional;

public partial class CoreIocInstaller: IContainerFactory
    {
        /// <summary>
        /// Runs every registration group one after another against the same container, with the
        /// event uploader group called last.
        /// </summary>
        public void Register(IIocManager iocManager)
        {              
            RegisterInfrastructure(iocManager);
            RegisterDataAccess(iocManager);
            RegisterServiceBrokerConfiguration(iocManager);
            RegisterServiceBroker(iocManager);
            RegisterBl(iocManager);
            RegisterWebApi(iocManager);
            RegisterExternalParty(iocManager);
            RegisterEventUploader(iocManager);
        }


        private void RegisterEventUploader(IIocManager iocManager)
        {
            // Keyed by the concrete class name, so resolving this implementation needs the name
            // HcPanelCacheDataAccess.
            iocManager.RegisterType<IPanelCacheDataAccess, HcPanelCacheDataAccess>(typeof(HcPanelCacheDataAccess).Name);
            // EventUploaderSubscriberMessageConsumer is bound here as IEupSubscriberWrapper and
            // again below as an IServiceBrokerMessageConsumer, under a literal key equal to its
            // class name.
            iocManager.RegisterType<IEupSubscriberWrapper, EventUploaderSubscriberMessageConsumer>(typeof(EventUploaderSubscriberMessageConsumer).Name);
            // The only registration in this method marked Singleton, so every resolution shares
            // one extensions manager instance.
            iocManager.RegisterType<IExtensionsAssembliesManager, ExtensionsAssembliesManager>(IocRegistrationLifetime.Singleton);
            iocManager.RegisterType<ISubscriberFactory, SubscriberFactory>();
            iocManager.RegisterType<IEupPanelCache, EupPanelCache>();
            // EupMain gets a per-machine lifetime scope instead of the default lifetime that
            // unmarked registrations use.
            iocManager.RegisterType<IEupEventUploader, EupMain>(IocRegistrationLifetime.PerMachineLifeTimeScope);
            iocManager.RegisterType<IServiceBrokerMessageConsumerBuildExtention, ServiceBrokerMessageConsumerBuildExtentionEup>(typeof(ServiceBrokerMessageConsumerBuildExtentionEup).Name);
            // Open generic mapping: any closed ISubscriberManagerMessages<,> resolves to
            // EupSubscriberManager closed over the same type arguments, and the next line works
            // the same way for the message data type.
            iocManager.RegisterType(typeof(ISubscriberManagerMessages<,>), typeof(EupSubscriberManager<,>));            
            iocManager.RegisterType(typeof(IEupSubscriberManagerMessageData<>), typeof(EupSubscriberManagerInternalServerMessagePayload<>));
            iocManager.RegisterType<IEupDataAccess, EupDataAccess>();
            // Keyed by the interface name rather than by the implementation name, unlike the other
            // named registrations here.
            iocManager.RegisterType<IServerMessageSerializationTypeDefinition, EupServerMessageSerializationTypeDefinition>(typeof(IServerMessageSerializationTypeDefinition).Name);
            iocManager.RegisterType<IServiceBrokerMessageConsumer, EventUploaderSubscriberMessageConsumer>("EventUploaderSubscriberMessageConsumer");      
            // The key comes from a constant on the consumer class, so changing that constant
            // changes the name this consumer must be looked up by.
            iocManager.RegisterType<IServiceBrokerMessageConsumer, EventUploaderMessageConsumer>(EventUploaderMessageConsumer.RegistrationName);
            // Six formatters share the open IFormatter<> service, each keyed through nameof, so
            // renaming a formatter class also renames its key.
            iocManager.RegisterType(typeof(IFormatter<>), typeof(AhRawDataFormatter), nameof(AhRawDataFormatter));
            iocManager.RegisterType(typeof(IFormatter<>), typeof(EventsApiFormatter), nameof(EventsApiFormatter));
            iocManager.RegisterType(typeof(IFormatter<>), typeof(HBEventsApiFormatter), nameof(HBEventsApiFormatter));
            iocManager.RegisterType(typeof(IFormatter<>), typeof(AffiliatedFormatter), nameof(AffiliatedFormatter));            
            iocManager.RegisterType(typeof(IFormatter<>), typeof(HBAffiliatedFormatter), nameof(HBAffiliatedFormatter));
            iocManager.RegisterType(typeof(IFormatter<>), typeof(AnswerlinkFormatter), nameof(AnswerlinkFormatter));
            
            // Two transmitters share the open ITransmitter<> service and are told apart only by
            // their class-name keys.
            iocManager.RegisterType(typeof(ITransmitter<>), typeof(AffiliatedTransmitter), nameof(AffiliatedTransmitter));
            iocManager.RegisterType(typeof(ITransmitter<>), typeof(EmailTransmitter), nameof(EmailTransmitter));
            
            // Three filters are registered against the non-generic IFilter, again keyed by class
            // name.
            iocManager.RegisterType(typeof(IFilter), typeof(MobileWhiteListFilter), nameof(MobileWhiteListFilter));
            iocManager.RegisterType(typeof(IFilter), typeof(AlarmEventReceivedStatusFilter), nameof(AlarmEventReceivedStatusFilter));
            iocManager.RegisterType(typeof(IFilter), typeof(AgeFilter), nameof(AgeFilter));
        }
}
