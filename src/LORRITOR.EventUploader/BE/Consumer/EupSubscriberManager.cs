/*
 * Sends event payloads for one subscriber through an ordered chain of filters, a formatter and a
 * transmitter. Failed sends are republished to a delayed retry queue until a retry limit is
 * passed. Settings are read lazily from the system parameters manager under keys scoped to the
 * subscriber Id, with the constants below as fallbacks. Transmission failures are counted, and
 * once the count passes a threshold sending is disabled and an event reports the error state.
 * Optionally a background heartbeat loop is started, and a successful heartbeat transmit clears
 * the counter and re-enables sending. Init must run before any other member, because Id, the
 * filters, the formatter and the transmitter all come from the DTO it stores.
 */
using LORRITOR.EventUploader.Common;
using LORRITOR.EventUploader.Common.Interfaces;
using LORRITOR.EventUploader.Infrastructure.Interfaces;
using LORRITOR.Zeus.Core.Model.Ioc;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WeR.Infrastructure.Communication.EventUploader;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.SystemParameters;

namespace LORRITOR.EventUploader.BE.Consumer
{
    /// <summary>
    /// TFormattedMessageType is what the regular formatter produces and the regular transmitter
    /// sends; THeartbeatMessgeType plays the same role for the heartbeat formatter and transmitter.
    /// </summary>
    public class EupSubscriberManager<TFormattedMessageType, THeartbeatMessgeType> :
        ISubscriberManagerMessages<TFormattedMessageType, THeartbeatMessgeType>,
        ISubscriberManager,
        IDisposable
    {
        /// <summary>
        /// A static field in a generic class exists once per constructed type, so each pair of type
        /// arguments gets its own logger.
        /// </summary>
        private static readonly WeR.Infrastructure.Logging.Logger _logger = new Logger(typeof(EupSubscriberManager<TFormattedMessageType, THeartbeatMessgeType>), WeR.Infrastructure.Logging.Entites.WeRLogicalUnit.Eup);
        /// <summary>
        /// Guards the lazily loaded private settings and the error counter and disable flag in
        /// SetTransmission; SetTransmission reads MaxTransmissionErrors and
        /// ActivateHeartbeatOnError while already holding it, which works because C# locks are
        /// re-entrant for the same thread.
        /// </summary>
        private readonly object _thisLock = new object();
        /// <summary>
        /// One shared state bag, passed to every filter, both formatters and both transmitters, so
        /// they can exchange data across calls for this subscriber.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> _state = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// Every SystemParameterKey combines one of these keys, this caller name and the subscriber
        /// Id, so each subscriber can be configured separately.
        /// </summary>
        private const string CallerName = "EUP_Subscriber";
        private const string WorkingQueueIntervalKey = "WorkingQueueInterval";
        private const string MaxRetriesCountKey = "MaxRetriesCount";
        private const string RetriesIntervalKey = "RetriesInterval";
        private const string MaxTransmissionErrorsKey = "MaxTransmissionErrors";
        private const string MaxNumberOfMessagesToDequeueKey = "MaxNumberOfMessagesToDequeue";
        private const string HeartbeatQueueIntervalKey = "HeartbeatQueueInterval";
        private const string IsHeartbeatActiveKey = "IsHeartbeatActive";
        private const string ActivateHeartbeatOnErrorKey = "ActivateHeartbeatOnError";
        private const string IsActiveKey = "IsActive";

        /// <summary>
        /// Interval values are milliseconds where the code uses them: RetriesInterval becomes a
        /// message DelayTime, and HearbeatQueueInterval is passed to Task.Delay(int), so 10000
        /// means a 10 second heartbeat period.
        /// </summary>
        private const int DefaultWorkingQueueInterval = 10000;
        private const int DefaultMaxRetriesCount = 3;
        private const int DefaultRetriesInterval = 30000;
        private const int DefaultMaxTransmissionErrors = 3;
        private const int DefaultMaxNumberOfMessagesToDequeue = 10;
        private const int DefaultHeartbeatQueueInterval = 10000;
        private const bool DefaultIsHeartbeatActive = false;
        private const bool DefaultActivateHeartbeatOnError = false;
        private const bool DefaultIsActive = true;

        private int? _workingQueueInterval;

        /// <summary>
        /// Loaded once on first read and cached for the lifetime of the instance. The default is
        /// stored first, so a missing parameter leaves it in place; for example, with no
        /// MaxRetriesCount parameter this returns 3 on every call.
        /// </summary>
        private int MaxRetriesCount
        {
            get
            {
                lock (_thisLock)
                {
                    if (!_maxRetriesCount.HasValue)
                    {
                        _maxRetriesCount = DefaultMaxRetriesCount;
                        if (_systemParametersManager.Get<int>(new SystemParameterKey(MaxRetriesCountKey, CallerName, Id.ToString()), out int value))
                        {
                            _maxRetriesCount = value;
                        }
                    }
                }
                return _maxRetriesCount.Value;
            }
        }
        private int? _maxRetriesCount;

        /// <summary>
        /// Delay attached to a message republished for retry by HandleTransmissionFailure.
        /// </summary>
        private int RetriesInterval
        {
            get
            {
                lock (_thisLock)
                {
                    if (!_retriesInterval.HasValue)
                    {
                        _retriesInterval = DefaultRetriesInterval;
                        if (_systemParametersManager.Get<int>(new SystemParameterKey(RetriesIntervalKey, CallerName, Id.ToString()), out int value))
                        {
                            _retriesInterval = value;
                        }
                    }
                }
                return _retriesInterval.Value;
            }
        }
        private int? _retriesInterval;

        /// <summary>
        /// Transmission is disabled only when the error counter exceeds this value, so with the
        /// default of 3 the fourth counted failure disables sending.
        /// </summary>
        private int MaxTransmissionErrors
        {
            get
            {
                lock (_thisLock)
                {
                    if (!_maxTransmissionErrors.HasValue)
                    {
                        _maxTransmissionErrors = DefaultMaxTransmissionErrors;
                        if (_systemParametersManager.Get<int>(new SystemParameterKey(MaxTransmissionErrorsKey, CallerName, Id.ToString()), out int value))
                        {
                            _maxTransmissionErrors = value;
                        }
                    }
                }
                return _maxTransmissionErrors.Value;
            }
        }
        private int? _maxTransmissionErrors;

        private int? _maxNumberOfMessagesToDequeue;

        /// <summary>
        /// When true, passing the error threshold starts the heartbeat loop, and SendMessage then
        /// requeues messages instead of transmitting them until a heartbeat succeeds.
        /// </summary>
        private bool ActivateHeartbeatOnError
        {
            get
            {
                lock (_thisLock)
                {
                    if (!_activateHeartbeatOnError.HasValue)
                    {
                        _activateHeartbeatOnError = DefaultActivateHeartbeatOnError;
                        if (_systemParametersManager.Get<bool>(new SystemParameterKey(ActivateHeartbeatOnErrorKey, CallerName, Id.ToString()), out bool value))
                        {
                            _activateHeartbeatOnError = value;
                        }
                    }
                }
                return _activateHeartbeatOnError.Value;
            }
        }
        private bool? _activateHeartbeatOnError;

        /// <summary>
        /// Delay between heartbeats. Init starts the loop only when this is above zero; the loop
        /// started from SetTransmission does not check it.
        /// </summary>
        private int HearbeatQueueInterval
        {
            get
            {
                lock (_thisLock)
                {
                    if (!_heartbeatQueueInterval.HasValue)
                    {
                        _heartbeatQueueInterval = DefaultHeartbeatQueueInterval;
                        if (_systemParametersManager.Get<int>(new SystemParameterKey(HeartbeatQueueIntervalKey, CallerName, Id.ToString()), out int value))
                        {
                            _heartbeatQueueInterval = value;
                        }
                    }
                }
                return _heartbeatQueueInterval.Value;
            }
        }
        private int? _heartbeatQueueInterval;
        private bool? _isActive;
        /// <summary>
        /// Unlike the private settings, this is loaded without the lock. The setter overrides the
        /// cached value, and a false value stops both ShouldSend and the heartbeat loop. The first
        /// read builds a key from Id, so it needs Init to have stored the DTO.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (!_isActive.HasValue)
                {
                    _isActive = DefaultIsActive;
                    if (_systemParametersManager.Get<bool>(new SystemParameterKey(IsActiveKey, CallerName, Id.ToString()), out bool value))
                    {
                        _isActive = value;
                    }
                }
                return _isActive.Value;
            }
            set
            {
                _isActive = value;
            }
        }
        
        private bool? _isHeartbeatActive;
        /// <summary>
        /// SetTransmission writes the backing field directly to true, so the heartbeat loop it
        /// starts passes its first condition even when the configured value is false.
        /// </summary>
        public bool IsHeartbeatActive
        {
            get
            {
                if (!_isHeartbeatActive.HasValue)
                {
                    _isHeartbeatActive = DefaultIsHeartbeatActive;
                    if (_systemParametersManager.Get<bool>(new SystemParameterKey(IsHeartbeatActiveKey, CallerName, Id.ToString()), out bool value))
                    {
                        _isHeartbeatActive = value;
                    }
                }
                return _isHeartbeatActive.Value;
            }
            set
            {
                _isHeartbeatActive = value;
            }
        }
        /// <summary>
        /// Reads through the DTO stored by Init.
        /// </summary>
        public int Id => _subscriberDto.Id;

        private readonly ISystemParametersManager _systemParametersManager;
        private readonly IServerMessageBuilder _serverMessageBuilder;

        private EupSubscriberManagerDto _subscriberDto;
        /// <summary>
        /// Declared dynamic, so members such as SubscriberId, Serialize, GetMessage and Transmit
        /// are bound at run time on whatever the IoC container resolved.
        /// </summary>
        private dynamic _formatter;
        private dynamic _transmitter;
        private dynamic _heartbeatFormatter;
        private dynamic _heartbeatTransmitter;
        private List<IFilter> _filterList;
        /// <summary>
        /// Unwrapped task of the running heartbeat loop; SetTransmission checks IsCompleted before
        /// starting another loop.
        /// </summary>
        private Task _heartbeatQueueProcessor;
        private CancellationTokenSource _ctsHearbeatQueueProcessor;
        /// <summary>
        /// Set when the error counter passes MaxTransmissionErrors, and cleared only by
        /// ResetTransmitterError.
        /// </summary>
        private bool _disableTransmission;
        /// <summary>
        /// Not cleared by an ordinary successful send, because reset only happens while
        /// transmission is disabled; failures therefore accumulate across successes until the
        /// threshold is crossed.
        /// </summary>
        private int _errorCounter;


        public EupSubscriberManager(
                        ISystemParametersManager systemParametersManager,
                        IServerMessageBuilder serverMessageBuilder
            )
        {
            _systemParametersManager = systemParametersManager;
            _serverMessageBuilder = serverMessageBuilder;
        }

        #region public methods

        /// <summary>
        /// Raised on every error report or reset, not only when the state flips. InErrorMode is
        /// true only when transmission is disabled and ActivateHeartbeatOnError is set.
        /// </summary>
        public event EventHandler<SubscriberManagerTransmissionErrorEventArgs> OnTransmissionErrorStateChanged;

        /// <summary>
        /// Only cancels the heartbeat token. The loop notices it at its next condition check, after
        /// the current delay finishes, since Task.Delay is not given the token.
        /// </summary>
        public void Abort()
        {
            EndHeartbeatThread();
        }

        /// <summary>
        /// Stores the DTO first, because LoadFilters and the Id property read it. Components are
        /// then resolved from the IoC container by their numeric ids converted to strings.
        /// </summary>
        public void Init(EupSubscriberManagerDto subscriberManagerDto)
        {
            _subscriberDto = subscriberManagerDto;
            _filterList = LoadFilters(subscriberManagerDto);

            _formatter = IocManager.Instance.Resolve<IFormatter<TFormattedMessageType>>(_subscriberDto.FormatterId.ToString());
            _formatter.SubscriberId = _subscriberDto.Id;

            _transmitter = IocManager.Instance.Resolve<ITransmitter<TFormattedMessageType>>(_subscriberDto.TransmitterId.ToString());
            _transmitter.SubscriberId = _subscriberDto.Id;
            // The same transmitter contract serves both roles, and this flag tells the instance
            // which role it has.
            _transmitter.IsHeartbeatTransmitter = false;

            if (_subscriberDto.HeartbeatFormatterId.HasValue)
            {
                _heartbeatFormatter = IocManager.Instance.Resolve<IHeartbeatFormatter<THeartbeatMessgeType>>(_subscriberDto.HeartbeatFormatterId.Value.ToString());
                _heartbeatFormatter.SubscriberId = _subscriberDto.Id;
            }
            if (_subscriberDto.HeartbeatTransmitterId.HasValue)
            {
                _heartbeatTransmitter = IocManager.Instance.Resolve<ITransmitter<THeartbeatMessgeType>>(_subscriberDto.HeartbeatTransmitterId.Value.ToString());
                _heartbeatTransmitter.SubscriberId = _subscriberDto.Id;
                _heartbeatTransmitter.IsHeartbeatTransmitter = true;
            }

            // The heartbeat starts here only when all four conditions hold; otherwise it can still
            // be started later by SetTransmission after too many errors.
            if (HearbeatQueueInterval > 0 && IsHeartbeatActive && _heartbeatFormatter != null && _heartbeatTransmitter != null)
            {
                StartHeartbeatThread();
            }

            _logger.Info("Init", $"disableTransmission:{_disableTransmission},FilterId:{_subscriberDto.FilterId},FormatterId:{_subscriberDto.FormatterId}," +
                $"TransmitterId:{_subscriberDto.TransmitterId},HeartbeatFormatterId.HasValue:{_subscriberDto.HeartbeatFormatterId.HasValue}," +
                $"HeartbeatFormatterId.Value:{_subscriberDto.HeartbeatFormatterId.GetValueOrDefault()},HeartbeatTransmitterId.HasValue:{_subscriberDto.HeartbeatTransmitterId.HasValue}," +
                $"HeartbeatTransmitterId.Value:{_subscriberDto.HeartbeatTransmitterId.GetValueOrDefault()},HearbeatQueueInterval:{HearbeatQueueInterval},IsHeartbeatActive:{IsHeartbeatActive}");

        }

        /// <summary>
        /// Used for subscriber heartbeat
        /// </summary>
        public void Heartbeat()
        {
            try
            {
                _logger.Debug("Heartbeat", $"_workingQueueInterval:{_workingQueueInterval ?? -1},_maxRetriesCount:{_maxRetriesCount ?? -1}," +
                            $"_retriesInterval:{_retriesInterval ?? -1},_maxTransmissionErrors:{_maxTransmissionErrors ?? -1}," +
                            $"_maxNumberOfMessagesToDequeue:{_maxNumberOfMessagesToDequeue ?? -1},_heartbeatQueueInterval:{_heartbeatQueueInterval ?? -1}," +
                            $"_isHeartbeatActive:{_isHeartbeatActive?.ToString() ?? "null"}," +
                            $"_activateHeartbeatOnError:{_activateHeartbeatOnError?.ToString() ?? "null"}," +
                            $"_isActive:{_isActive?.ToString() ?? "null"}, SubscriberId: {Id}");

                // A default value from the formatter is treated as a formatter failure. It is
                // caught below and only logged, so it does not count as a transmission error.
                var message = _heartbeatFormatter.GetMessage(_state);
                if (EqualityComparer<THeartbeatMessgeType>.Default.Equals(message, default(THeartbeatMessgeType)))
                {
                    throw new FormatterException($"EventUploader - Heartbeat - formatter returned empty string, SubscriberId: {Id}");
                }

                // A successful heartbeat is how a disabled subscriber recovers: it resets the
                // counter and re-enables SendMessage. A failed heartbeat adds to the error counter
                // like a failed send.
                if (_heartbeatTransmitter.Transmit(message, _state))
                {
                    if (_disableTransmission)
                    {
                        ResetTransmitterError();
                    }
                }
                else
                {
                    ReportTransmitterError();
                }
            }
            catch (FormatterException)
            {
                _logger.Info("Heartbeat", $"FormatterException - SubscriberId: {Id}");
            }
            catch (TransmitterException ex)
            {
                _logger.Error(ex, "Heartbeat", $"TransmitterException - SubscriberId: {Id}");
                ReportTransmitterError();
            }
            catch (Exception ex)
            {
                // Any other failure is logged only, and the error counter is left unchanged.
                _logger.Error(ex, "Heartbeat", $"Exception - SubscriberId: {Id} ");
            }
        }

        public bool ShouldSend(IEupSubscriberManagerInternalServerMessagePayload message)
        {
            // An inactive subscriber rejects everything before any filter runs.
            if (!IsActive)
            {
                return false;
            }
            // Filters run in their configured Order, and the first rejection stops the loop, so
            // later filters never see that message.
            foreach (var filter in _filterList)
            {
                if (!filter.AllowSend(message, _state))
                {
                    if (_logger.DefaultLoggerDebugMode)
                    {
                        _logger.Debug("SendMessage", $"Message is filtered - SubscriberId: {Id},  Filter : {filter.GetType().Name}");
                    }
                    return false;
                }
            }
            return true;
        }

        public MessageConsumerResponse SendMessage(IEupSubscriberManagerInternalServerMessagePayload message)
        {
            try
            {
                // A payload that does not implement this interface leaves messageData null, and
                // the resulting exception ends in the general catch below with a Failed response.
                var messageData = message as IEupSubscriberManagerMessageData<TFormattedMessageType>;
                // Serialization is done once and kept on the message, so retried messages are not
                // reformatted. The flag is set only for a non-default result, so an empty result
                // is serialized again on the next attempt.
                if (!message.HasSerializedData)
                {
                    messageData.SerializedMessage = _formatter.Serialize(message, _state);
                    if (!EqualityComparer<TFormattedMessageType>.Default.Equals(messageData.SerializedMessage, default(TFormattedMessageType)))
                    {
                        message.HasSerializedData = true;
                    }
                }

                // While disabled with heartbeat-on-error active, nothing is transmitted. The
                // message is republished with its retry count unchanged, so it keeps cycling
                // through the retry queue until a heartbeat succeeds.
                if (_disableTransmission && ActivateHeartbeatOnError)
                {
                    return HandleTransmissionFailure(message) ? MessageConsumerResponse.CreateOk() : new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.Failed };
                }

                // The error is reported before the retry count is checked. The failure that
                // disables transmission therefore does not raise the count; for example, with the
                // threshold at 3, the fourth failure sets the counter to 4 and disables sending,
                // and that message keeps its count.
                if (!_transmitter.Transmit(messageData.SerializedMessage, _state))
                {
                    ReportTransmitterError();
                    if (!_disableTransmission)
                    {
                        message.Header.RetryCount++;
                    }
                    return HandleTransmissionFailure(message) ? MessageConsumerResponse.CreateOk() : new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.Failed };
                }
                else
                {
                    // This branch can occur when ActivateHeartbeatOnError is false, since then
                    // disabled subscribers still attempt to transmit, and a success here
                    // re-enables them.
                    if (_disableTransmission)
                    {
                        ResetTransmitterError();
                    }
                }
            }
            catch (FormatterException ex)
            {
                _logger.Error(ex, "HandleMessage", $"FormatterException - SubscriberId: {Id} Message sent to failed queue, retry Counter: {message.Header.RetryCount}, TransmissionId {message.Identifier}");
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.Failed };
            }
            catch (TransmitterException ex)
            {
                _logger.Error(ex, "HandleMessage", $"TransmitterException - SubscriberId: {Id}", message.Identifier);
                ReportTransmitterError();
                if (!_disableTransmission)
                {
                    message.Header.RetryCount++;
                }
                return HandleTransmissionFailure(message) ? MessageConsumerResponse.CreateOk() : new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.Failed };
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "HandleMessage", $"Exception - SubscriberId: {Id} Message sent to failed queue, retry Counter: {message.Header.RetryCount}, TransmissionId {message.Identifier}");
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.Failed };
            }

            return MessageConsumerResponse.CreateOk();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Publishes to the service broker destination named in the DTO, using the DTO's message
        /// type. Delay and retry count are copied onto the built message, so the retry queue
        /// receives the values updated by the caller.
        /// </summary>
        private void PublishMessage(IEupSubscriberManagerInternalServerMessagePayload message)
        {
            var publisher = new EupSubscriberWraperPublisher
            (
                _subscriberDto.LogicUnitId,
                _subscriberDto.ServiceBrokerType,
                _subscriberDto.ModuleIdentifier,
                _subscriberDto.ServiceName,
                _subscriberDto.ServiceIdentifier
            );
            publisher.SerializedMessageType = _subscriberDto.MessageType;

            var serverMessage = _serverMessageBuilder.Build(message);
            serverMessage.Header.DelayTime = message.Header.DelayTime;
            serverMessage.Header.RetryCount = message.Header.RetryCount;

            publisher.Publish(serverMessage);
        }

        /// <summary>
        /// Returns true when the message was requeued. With MaxRetriesCount at 3 and a count
        /// starting at 0, failures leaving counts 1 to 3 are republished with RetriesInterval as
        /// delay, and the one reaching 4 is reported as failed.
        /// </summary>
        private bool HandleTransmissionFailure(IEupSubscriberManagerInternalServerMessagePayload message)
        {
            if (message.Header.RetryCount > MaxRetriesCount)
            {
                _logger.Info("HandleTransmissionFailure", $"SubscriberId: {Id} Message sent to failed queue, retry Counter: {message.Header.RetryCount}, TransmissionId {message.Identifier}");
                return false;
            }
            else
            {
                _logger.Info("HandleTransmissionFailure", $"TransmitterException - SubscriberId: {Id} Message sent to retry queue, retry Counter: {message.Header.RetryCount}, TransmissionId {message.Identifier}");
                message.Header.DelayTime = RetriesInterval;
                PublishMessage(message);
                return true;
            }
        }

        private void ReportTransmitterError()
        {
            SetTransmission(false);
        }

        private void ResetTransmitterError()
        {
            _logger.Info("ResetTransmitterError", $"SubscriberId: {Id}, restart transmissions");
            SetTransmission(true);
        }

        /// <summary>
        /// All counter and flag changes happen under the lock, so concurrent senders and the
        /// heartbeat loop see a consistent count.
        /// </summary>
        private void SetTransmission(bool reset)
        {
            lock (_thisLock)
            {
                if (reset)
                {
                    _errorCounter = 0;
                    _disableTransmission = false;
                }
                else
                {
                    _errorCounter = _errorCounter + 1;
                    if (_errorCounter > MaxTransmissionErrors)
                    {
                        _logger.Info("ReportTransmitterError", $"MaxTransmissionErrors for SubscriberId: {Id}, stop transmissions");
                        _disableTransmission = true;
                        if (ActivateHeartbeatOnError)
                        {
                            // Starts a new loop only when none exists or the previous one has
                            // finished. The old token is cancelled first, and the backing field is
                            // forced to true so the loop condition holds.
                            if (_heartbeatQueueProcessor == null || (_heartbeatQueueProcessor != null && _heartbeatQueueProcessor.IsCompleted))
                            {
                                EndHeartbeatThread();
                                _isHeartbeatActive = true;
                                StartHeartbeatThread();
                            }
                        }
                    }
                }
                // Raised while the lock is held, so handlers run inside it.
                TransmissionErrorStateChanged(_disableTransmission && ActivateHeartbeatOnError);
            }
        }

        private void TransmissionErrorStateChanged(bool inErrorMode)
        {
            if (OnTransmissionErrorStateChanged != null)
            {
                OnTransmissionErrorStateChanged(this, new SubscriberManagerTransmissionErrorEventArgs
                {
                    Id = Id,
                    InErrorMode = inErrorMode
                });
            }
        }
        /// <summary>
        /// Reads _subscriberDto.Id, which is why Init assigns the DTO before calling this.
        /// </summary>
        private List<IFilter> LoadFilters(EupSubscriberManagerDto subscriberManagerDto)
        {
            var filterList = new List<IFilter>();

            foreach (var subscriberFilter in subscriberManagerDto.SubscriberFilters.OrderBy(o => o.Order))
            {
                var filter = IocManager.Instance.Resolve<IFilter>(subscriberFilter.FilterId.ToString());
                filter.SubscriberId = _subscriberDto.Id;
                filterList.Add(filter);
            }

            return filterList;
        }

        /// <summary>
        /// StartNew with an async lambda returns a Task of Task. Unwrap gives a task that completes
        /// only when the whole heartbeat loop ends, which the IsCompleted check in SetTransmission
        /// relies on. A fresh token source is created each time, replacing the old reference.
        /// </summary>
        private void StartHeartbeatThread()
        {
            _ctsHearbeatQueueProcessor = new CancellationTokenSource();
            var token = _ctsHearbeatQueueProcessor.Token;

            _heartbeatQueueProcessor = Task.Factory.StartNew<Task>(() => ProcessHeartbeat(token), token, TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();
        }
        private void EndHeartbeatThread()
        {
            if (_ctsHearbeatQueueProcessor != null)
            {
                _ctsHearbeatQueueProcessor.Cancel();
            }
        }
        /// <summary>
        /// All three conditions are read again on each pass, so clearing IsActive or
        /// IsHeartbeatActive stops the loop after the current delay, just as cancellation does.
        /// </summary>
        private async Task ProcessHeartbeat(CancellationToken token)
        {
            while (IsHeartbeatActive && IsActive && !token.IsCancellationRequested)
            {
                Heartbeat();
                await Task.Delay(HearbeatQueueInterval);
            }
        }

        #endregion


        #region IDispose
        public void Dispose()
        {

        }
        #endregion
    }
}
