/*
 * Routes each incoming server message to every subscriber linked to the message's panel, building
 * a payload per subscriber and publishing it through that subscriber's publisher wrapper. Nothing
 * loads until the first HandleMessage call. That call refreshes the panel cache, loads extension
 * assemblies, and registers formatter, transmitter and filter classes named in the database into
 * the IoC container. It then builds one container per subscriber, kept in _publisherList by
 * subscriber id. Each container pairs a cached subscriber manager with a publisher and a consumer
 * wrapper, and the manager's transmission error event drops or re-fetches the consumer entry in
 * ServiceBrokerCache.
 */
using LORRITOR.EventUploader.BE.Consumer;
using LORRITOR.EventUploader.Common.Interfaces;
using LORRITOR.EventUploader.Infrastructure.Interfaces;
using Newtonsoft.Json;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Configuration;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using LORRITOR.Bumblebee.Events;
using LORRITOR.Bumblebee.Events.ECOP.Protocol;
using LORRITOR.Zeus.Core.Model.Ioc;
using WeR.Infrastructure.Communication.EventUploader;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.SystemParameters;
using WeR.Infrastructure.Serialization;

namespace LORRITOR.EventUploader.BE
{
    public class EupMain : IEupEventUploader, IDisposable
    {
        #region private members

        private static readonly Logger _logger = new Logger(typeof(EupMain), WeRLogicalUnit.EventUploader);
        /// <summary>
        /// InitLocker and IsInit together make OneTimeInit run its refresh at most once, even when
        /// several messages arrive at the same time.
        /// </summary>
        private readonly object InitLocker = new object();
        private bool IsInit;
        private readonly IServerMessageBuilder _serverMessageBuilder;
        /// <summary>
        /// Maps a subscriber id to its container. LoadPublisher and ClearPublishers change it under
        /// _thisLock, while HandleMessage and the error event handler look entries up by id.
        /// </summary>
        private readonly Dictionary<int, EupPublisherManagerContainer> _publisherList = new Dictionary<int, EupPublisherManagerContainer>();
        private readonly object _thisLock = new object();
        private readonly ISystemParametersManager _systemParametersManager;
        private readonly IExtensionsAssembliesManager _extensionsAssembliesManager;
        private readonly IEupDataAccess _eupDataAccess;
        private readonly IEupPanelCache _eupPanelCache;
        /// <summary>
        /// Replaces any existing container for the same id before building a new one. It unhooks
        /// the error event, drops the manager from EupSubscriberManagerCache and removes both
        /// broker cache entries. Exceptions are logged and swallowed, so a failed load leaves the
        /// id without a container, and HandleMessage later throws for it.
        /// </summary>
        private void LoadPublisher(EupSubscriberManagerDto subscriberManagerDto)
        {
            lock (_thisLock)
            {
                try
                {
                    if (_publisherList.ContainsKey(subscriberManagerDto.Id))
                    {
                        var pubToRemove = _publisherList[subscriberManagerDto.Id];
                        RegisterToSubscriberPublisherEvents(pubToRemove.SubscriberManager, false);
                        EupSubscriberManagerCache.Instance.Remove(subscriberManagerDto.Id);
                        ServiceBrokerCache.Instance.Remove(_publisherList[subscriberManagerDto.Id].EupSubscriberWraperPublisher.LogicUnitId, ServiceBrokerConfigurationBrokerTypeEnum.Publisher);
                        ServiceBrokerCache.Instance.Remove(_publisherList[subscriberManagerDto.Id].EupSubscriberWraperConsumer.LogicUnitId, ServiceBrokerConfigurationBrokerTypeEnum.Consumer);
                        _publisherList.Remove(subscriberManagerDto.Id);
                    }
                    // Removal runs before validation, so a record that now fails validation leaves
                    // the subscriber with no publisher at all.
                    if (!ValidateSubscriberManager(subscriberManagerDto))
                        return;

                    // The consumer type is registered under the subscriber id as its name, as a
                    // singleton, so each subscriber gets its own named registration.
                    IocManager.Instance.RegisterType<IServiceBrokerMessageConsumer, EventUploaderSubscriberMessageConsumer>(subscriberManagerDto.Id.ToString(),
                        IocRegistrationLifetime.Singleton);

                    var subscriberPublisherManagerItem = new EupPublisherManagerContainer()
                    {
                        SubscriberManager = EupSubscriberManagerCache.Instance.Get(subscriberManagerDto.Id),
                        EupSubscriberWraperPublisher = new EupSubscriberWraperPublisher(subscriberManagerDto.LogicUnitId, subscriberManagerDto.ServiceBrokerType, subscriberManagerDto.ModuleIdentifier, subscriberManagerDto.ServiceName, subscriberManagerDto.ServiceIdentifier)
                        {
                            SerializedMessageType = subscriberManagerDto.MessageType
                        },
                        EupSubscriberWraperConsumer = new EupSubscriberWraperConsumer(subscriberManagerDto.LogicUnitId, "Subscriber", subscriberManagerDto.ModuleIdentifier, subscriberManagerDto.ServiceName, subscriberManagerDto.ServiceIdentifier)
                    };

                    // Called only for its effect on the consumer wrapper; the returned consumer is
                    // not kept.
                    subscriberPublisherManagerItem.EupSubscriberWraperConsumer.GetConsumer();

                    // The entry is added before the event is hooked, so the handler's dictionary
                    // lookup by id can find it once events start to fire.
                    _publisherList.Add(subscriberManagerDto.Id, subscriberPublisherManagerItem);
                    RegisterToSubscriberPublisherEvents(subscriberPublisherManagerItem.SubscriberManager, true);
                }
                catch (Exception exception)
                {
                    _logger.Error(exception, nameof(LoadPublisher), string.Format(@"Exception SubscriberId: {0}", subscriberManagerDto.Id));
                }
            }
        }

        /// <summary>
        /// Returns false, and logs, when any of the five broker fields is null or empty; the id is
        /// included in the log to identify the record.
        /// </summary>
        private bool ValidateSubscriberManager(EupSubscriberManagerDto subscriberManagerDto)
        {
            bool result;
            //IsValidDataBaseConfiguration
            if (string.IsNullOrEmpty(subscriberManagerDto.LogicUnitId) ||
                string.IsNullOrEmpty(subscriberManagerDto.ServiceBrokerType) ||
                string.IsNullOrEmpty(subscriberManagerDto.ModuleIdentifier) ||
                string.IsNullOrEmpty(subscriberManagerDto.ServiceName) ||
                string.IsNullOrEmpty(subscriberManagerDto.ServiceIdentifier))
            {
                _logger.Error(new Exception("Missing publisher configurations in Db"), nameof(ValidateSubscriberManager), string.Format(@"Exception SubscriberId: {0}", subscriberManagerDto.Id));
                result = false;
            }
            else
                result = true;

            return result;
        }
        /// <summary>
        /// The same method group is added and removed, so passing false detaches exactly the
        /// handler that passing true attached.
        /// </summary>
        private void RegisterToSubscriberPublisherEvents(ISubscriberManager subscriberManager, bool register)
        {
            if (register)
                subscriberManager.OnTransmissionErrorStateChanged += SubscriberManagerOnOnTransmissionErrorStateChanged;
            else
                subscriberManager.OnTransmissionErrorStateChanged -= SubscriberManagerOnOnTransmissionErrorStateChanged;
        }
        /// <summary>
        /// Looks the container up by the event's Id, which throws KeyNotFoundException if that id
        /// has no entry. In error mode the consumer entry keyed by the publisher's LogicUnitId is
        /// removed; otherwise Get is called and its result discarded.
        /// </summary>
        private void SubscriberManagerOnOnTransmissionErrorStateChanged(object sender, SubscriberManagerTransmissionErrorEventArgs subscriberManagerTransmissionErrorEventArgs)
        {
            var eupPublisherContainer = _publisherList[subscriberManagerTransmissionErrorEventArgs.Id];
            if (subscriberManagerTransmissionErrorEventArgs.InErrorMode)
                ServiceBrokerCache.Instance.Remove(eupPublisherContainer.EupSubscriberWraperPublisher.LogicUnitId, ServiceBrokerConfigurationBrokerTypeEnum.Consumer);
            else
                ServiceBrokerCache.Instance.Get<IPaganiniConsumer>(eupPublisherContainer.EupSubscriberWraperPublisher.LogicUnitId, ServiceBrokerConfigurationBrokerTypeEnum.Consumer);
        }

        #endregion

        #region public members

        /// <summary>
        /// Only stores dependencies; no database or cache work happens until the first message.
        /// </summary>
        public EupMain(IEupDataAccess eupDataAccess,
            IServerMessageBuilder serverMessageBuilder,
            IEupPanelCache eupPanelCache,
            IExtensionsAssembliesManager extensionsAssembliesManager,
            ISystemParametersManager systemParametersManager)
        {
            _eupDataAccess = eupDataAccess;
            _serverMessageBuilder = serverMessageBuilder;
            _eupPanelCache = eupPanelCache;
            _extensionsAssembliesManager = extensionsAssembliesManager;
            _systemParametersManager = systemParametersManager;
        }

        /// <summary>
        /// Each subscriber id from the panel cache gets its own payload, built using that
        /// publisher's SerializedMessageType, then passed through the message builder and
        /// published. With ids [3, 7] where only 3 has a container, 3 is published first and then
        /// the ApplicationException is thrown for 7, so delivery stops partway through.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IEupServerMessagePayload message)
        {
            MessageConsumerResponse result;
            if (!IsInit)
                OneTimeInit();

            int[] subscriberIds = _eupPanelCache.GetPanelSubscribers(message.PanelId);

            // A panel with no subscribers is acknowledged as Ok without building anything.
            if (!subscriberIds.Any())
            {
                result = MessageConsumerResponse.CreateOk();
                return result;
            }

            foreach (var subscriberId in subscriberIds)
            {
                if (_publisherList.ContainsKey(subscriberId))
                {
                    var internalServerMessagePayload = this.BuildInternalServerMessagePayload(message, _publisherList[subscriberId].EupSubscriberWraperPublisher.SerializedMessageType);
                    var serverMessage = _serverMessageBuilder.Build(internalServerMessagePayload);
                    _publisherList[subscriberId].EupSubscriberWraperPublisher.Publish(serverMessage);
                }
                else
                {
                    throw new ApplicationException($"Publisher does not exist for SubscriberId: {subscriberId}");
                }
            }
            // Both success paths return an Ok response; failures surface only as exceptions.
            result = new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.Ok };

            return result;
        }

        /// <summary>
        /// Double-checked lock: the outer check avoids locking once init is done, and the inner
        /// check stops a second waiting thread from refreshing again. IsInit is set in finally, so
        /// a refresh that throws is not retried on later messages.
        /// </summary>
        private void OneTimeInit()
        {
            if (IsInit)
                return;

            lock (InitLocker)
            {
                if (IsInit)
                    return;
                try
                {
                    ResetPanelCahce();
                    RefreshSubscriberList();
                }
                finally
                {
                    IsInit = true;
                }
            }
        }

        #region private utils

        /// <summary>
        /// Reloads assemblies and registrations, then reloads one subscriber's container; an id not
        /// found in the database leaves the current entry untouched.
        /// </summary>
        private void RefreshSubscriber(int subscriberId)
        {
            _extensionsAssembliesManager.LoadAssemblyList();
            HandleIocRegisterations();
            var eupSubscriber = _eupDataAccess.GetSubscriberById(subscriberId);

            if (eupSubscriber != null)
                LoadPublisher(eupSubscriber);
        }

        /// <summary>
        /// Assemblies load first because the registrations resolve class names through the same
        /// extensions manager; publishers are then cleared and rebuilt from every database record.
        /// </summary>
        private void RefreshSubscriberList()
        {
            //Refresh AssemblyList
            _extensionsAssembliesManager.LoadAssemblyList();
            HandleIocRegisterations();
            ClearPublishers();

            var eupSubscriberList = _eupDataAccess.GetAllSubscribers();

            foreach (var eupPublisher in eupSubscriberList)
                LoadPublisher(eupPublisher);
        }

        private void ResetPanelCahce()
        {
            _eupPanelCache.Refresh();
        }

        /// <summary>
        /// For each entry this unhooks the event and removes the manager from its cache, then
        /// empties the dictionary under the lock. It leaves ServiceBrokerCache entries alone,
        /// unlike the replacement step in LoadPublisher.
        /// </summary>
        private void ClearPublishers()
        {
            foreach (var publisher in _publisherList)
                ClearManagerContainer(publisher.Key);
            lock (_thisLock)
            {
                _publisherList.Clear();
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException if the id is not present.
        /// </summary>
        private void ClearManagerContainer(int id)
        {
            var managerContainer = _publisherList[id];

            RegisterToSubscriberPublisherEvents(managerContainer.SubscriberManager, false);
            EupSubscriberManagerCache.Instance.Remove(managerContainer.SubscriberManager.Id);
        }
        /// <summary>
        /// Formatters of type Event register against IFormatter&lt;&gt;, and every other formatter
        /// type against IHeartbeatFormatter&lt;&gt;. Transmitters register against
        /// ITransmitter&lt;&gt; and filters against the non-generic IFilter. Each registration is
        /// named by the record's Id as a string.
        /// </summary>
        private void HandleIocRegisterations()
        {
            foreach (var formatter in _eupDataAccess.GetFormatters())
            {
                var baseType = formatter.FormatterType == EupFormatterTypesEnum.Event
                    ? typeof(IFormatter<>)
                    : typeof(IHeartbeatFormatter<>);

                var classType = _extensionsAssembliesManager.GetDynamicType(formatter.ClassName);
                RegisterWithGenericType(baseType, classType, formatter.Id.ToString());
            }

            foreach (var transmitter in _eupDataAccess.GetTransmitters())
            {
                var baseType = typeof(ITransmitter<>);
                var classType = _extensionsAssembliesManager.GetDynamicType(transmitter.ClassName);
                RegisterWithGenericType(baseType, classType, transmitter.Id.ToString());
            }

            foreach (var filter in _eupDataAccess.GetFilters())
            {
                var baseType = typeof(IFilter);
                var classType = _extensionsAssembliesManager.GetDynamicType(filter.ClassName);
                IocManager.Instance.RegisterType(baseType, classType, filter.Id.ToString());
            }
        }
        /// <summary>
        /// Closes the open interface with the type argument the class itself implements. For
        /// example, a class implementing IFormatter&lt;Foo&gt; is registered as
        /// IFormatter&lt;Foo&gt;. First throws InvalidOperationException if the class implements no
        /// matching interface.
        /// </summary>
        private void RegisterWithGenericType(Type interfaceGeneric, Type classToRegister, string name)
        {
            var genericTypeParam = classToRegister.GetInterfaces().First(o => o.IsGenericType && o.GetGenericTypeDefinition() == interfaceGeneric).GenericTypeArguments.First();

            var interfaceClosedGeneric = interfaceGeneric.MakeGenericType(genericTypeParam);
            IocManager.Instance.RegisterType(interfaceClosedGeneric, classToRegister, name);
        }

        #endregion

        #region private message utils

        /// <summary>
        /// Logs the container count followed by each subscriber id, one per line.
        /// </summary>
        private void GetEupStatus()
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendFormat("_publisherList count: {0}", _publisherList.Count);
            stringBuilder.AppendLine();

            foreach (var publisher in _publisherList)
            {
                stringBuilder.AppendFormat("_publisherList Key: {0}", publisher.Key);
                stringBuilder.AppendLine();
            }

            _logger.Info(nameof(GetEupStatus), stringBuilder.ToString());
        }

        /// <summary>
        /// Chooses the overload by header message type, not by runtime type. The as cast passes
        /// null on if the payload does not implement the matching interface. Any message type other
        /// than HealthCare or Bumblebee throws.
        /// </summary>
        private IEupSubscriberManagerInternalServerMessagePayload BuildInternalServerMessagePayload(IEupServerMessagePayload message, string serializedMessageType)
        {
            IEupSubscriberManagerInternalServerMessagePayload result = null;

            switch (message.Header.MessageType)
            {
                case ServerMessageTypes.HealthCare:
                    result = BuildInternalServerMessagePayload(message as IEupHealthCareServerMessagePayload, serializedMessageType);
                    break;
                case ServerMessageTypes.Bumblebee:
                    result = BuildInternalServerMessagePayload(message as IEupBumblebeeServerMessagePayload, serializedMessageType);
                    break;
                default:
                    throw new Exception($"EUP unknown message type: {message.Header.MessageType}");
            }

            return result;
        }
        /// <summary>
        /// A new GUID is made per call, so the same message sent to two subscribers carries two
        /// different identifiers. Only this path sets AccountId.
        /// </summary>
        private IEupSubscriberManagerInternalServerMessagePayload BuildInternalServerMessagePayload(IEupHealthCareServerMessagePayload message, string serializedMessageType)
        {
            var result = BuildInternalServerMessagePayload(serializedMessageType);
            result.Identifier = Guid.NewGuid().ToString();
            result.PanelId = message.PanelId;
            result.EventCode = message.EventCode;
            result.AccountId = message.AccountId;
            result.Data = Serializer.ToJson(message.HealthCareEventsMessage);

            return result;
        }
        /// <summary>
        /// The identifier comes from the transport message id, so every subscriber receives the
        /// same value. The cast to ECOPEventsMessage throws InvalidCastException for any other
        /// event message class.
        /// </summary>
        private IEupSubscriberManagerInternalServerMessagePayload BuildInternalServerMessagePayload(IEupBumblebeeServerMessagePayload message, string serializedMessageType)
        {
            var result = BuildInternalServerMessagePayload(serializedMessageType);
            result.Identifier = message.BumblebeeEventsMessage.TransportInfo.MessageId.ToString();
            result.PanelId = message.BumblebeeEventsMessage.GetPanelId();
            result.EventCode = ((ECOPEventsMessage)message.BumblebeeEventsMessage).GetEventCode().ToString();
            result.Data = JsonConvert.SerializeObject(message.BumblebeeEventsMessage);

            return result;
        }
        /// <summary>
        /// Builds IEupSubscriberManagerMessageData&lt;T&gt; from the stored type name and resolves
        /// it from the container. Type.GetType returns null for a name it cannot find, and
        /// MakeGenericType then throws. If the resolved object does not implement the payload
        /// interface, the result is null.
        /// </summary>
        private static IEupSubscriberManagerInternalServerMessagePayload BuildInternalServerMessagePayload(string serializedMessageType)
        {
            var type = typeof(IEupSubscriberManagerMessageData<>).MakeGenericType(Type.GetType(serializedMessageType));
            return IocManager.Instance.Resolve(type) as IEupSubscriberManagerInternalServerMessagePayload;
        }

        #endregion

        /// <summary>
        /// Does no work; containers and their event hooks are left as they are.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
