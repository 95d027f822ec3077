/*
 * Receives client-update messages from the service broker and forwards each one, as event args, to
 * the shared ClientUpdatesServiceEventsHelper instance. These updates cover GSM reception tests,
 * panel test-mode start and end, and device-detection test results. The untyped HandleMessage
 * reads the header's message type and passes the payload to the converter for that type. The typed
 * result then selects the matching typed HandleMessage overload. Each typed overload reports
 * ConsumeSucceeded once the helper call returns, or logs the exception and reports InternalError.
 * The instance holds no mutable state, only a logger and four converters created at construction.
 */
using BL.Cache;
using BL.GSM.Routing.Managers;
using BL.Model.Enums;
using BL.Model.SystemCore;
using BL.Notifications.Reception;
using BL.Repository.Interfaces.Services.SMS_Flow;
using PushSharp.Apple;
using PushSharp.Core;
using PushSharp.Google;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Dto.Exceptions;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates;
using ServiceBroker.Infrastructure.Logger;
using System;
using System.Net.Mail;
using WeR.Infrastructure.ClientUpdates;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using BL.Notifications.Duplex;
using BL.Infrastructure.Logging.Extentions;

namespace BL.Notifications.ClientUpdates
{
    /*
     * this is the receiver of all Client updates:
     * 1. Panel test mode start / end status updates
     * 2. Device detection test updates
     * 3. GSM reception test updates
     */
    public class ClientUpdatesConsumer :

        IServiceBrokerMessageConsumerBlMessageHandler<IGsmReceptionTestClientUpdatePayload>,
        IServiceBrokerMessageConsumerBlMessageHandler<IPanelTestModeEndStatusClientUpdatePayload>,
        IServiceBrokerMessageConsumerBlMessageHandler<IPanelTestModeStartStatusClientUpdatePayload>,
        IServiceBrokerMessageConsumerBlMessageHandler<IDeviceDetectionTestResultClientUpdatePayload>
    {

        #region Constructor

        /// <summary>
        /// All fields are set by their initializers, so a parameterless instance is ready to handle
        /// messages right after construction.
        /// </summary>
        public ClientUpdatesConsumer()
        {
            
        }

        #endregion  // method ctor

        #region Data Members

        /// <summary>
        /// Default name of service /registration/
        /// </summary>
        public static string RegistrationName = "ClientUpdatesService";

        /// <summary>
        /// Used only in the catch blocks of the typed handlers, tagged with this type and the
        /// ActionTriggerEngine logical unit.
        /// </summary>
        protected readonly Logger Logger = new Logger(typeof(ClientUpdatesConsumer), WeRLogicalUnit.ActionTriggerEngine);

        /// <summary>
        /// There is one converter per supported payload interface, and each is used by exactly one
        /// case in the untyped HandleMessage. A new payload type needs its own converter field,
        /// switch case and typed overload.
        /// </summary>
        private readonly ServiceBrokerMessageConverter<IGsmReceptionTestClientUpdatePayload> _converterGsm =
                            new ServiceBrokerMessageConverter<IGsmReceptionTestClientUpdatePayload>();

        private readonly ServiceBrokerMessageConverter<IPanelTestModeStartStatusClientUpdatePayload> _converterPanelTestStart =
                            new ServiceBrokerMessageConverter<IPanelTestModeStartStatusClientUpdatePayload>();

        private readonly ServiceBrokerMessageConverter<IPanelTestModeEndStatusClientUpdatePayload> _converterPanelTestEnd =
                            new ServiceBrokerMessageConverter<IPanelTestModeEndStatusClientUpdatePayload>();
        
        private readonly ServiceBrokerMessageConverter<IDeviceDetectionTestResultClientUpdatePayload> _converterDeviceDetection =
                            new ServiceBrokerMessageConverter<IDeviceDetectionTestResultClientUpdatePayload>();

        #endregion  // Data members

        #region IServiceBrokerMessageConsumer Implementation

        /// <summary>
        /// Dispatch relies on overload resolution: the compile-time type returned by each
        /// GetMessage call decides which typed HandleMessage runs.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
        {
            // This method has no try/catch. A null message, a missing header or an exception from
            // a converter propagates to the caller instead of becoming an InternalError response.
            switch (message.Header.MessageType)
            {

                case ServerMessageTypes.ClientUpdateTestGsmReceiption:

                    // For example, a message of type ClientUpdateTestGsmReceiption goes through
                    // _converterGsm, and the result reaches the GSM overload. That overload calls
                    // UpdateArrived and returns ConsumeSucceeded.
                    return HandleMessage(_converterGsm.GetMessage(message));

                case ServerMessageTypes.ClientUpdateTestModeStatusStart:

                    return HandleMessage(_converterPanelTestStart.GetMessage(message));

                case ServerMessageTypes.ClientUpdateTestModeStatusEnd:

                    return HandleMessage(_converterPanelTestEnd.GetMessage(message));

                case ServerMessageTypes.ClientUpdateTestDeviceDetection:

                    return HandleMessage(_converterDeviceDetection.GetMessage(message));

                default:

                    // Unrecognised types get no converter call and no helper call. The caller
                    // learns only that the payload is unsupported.
                    return new MessageConsumerResponse
                    {
                        ResponseType = MessageConsumerResponseTypes.PayloadNotSupported
                    };
            }
        }

        #endregion  // IServiceBrokerMessageConsumer Implementation


        #region IServiceBrokerMessageConsumerBlMessageHandler<IGsmReceptionTestClientUpdatePayload> Implementation

        /// <summary>
        /// The response is built only after UpdateArrived returns, so ConsumeSucceeded means both
        /// ToEventArgs and the helper call finished without throwing. Any exception from either is
        /// logged and mapped to InternalError, so the broker receives a response in every case.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IGsmReceptionTestClientUpdatePayload message)
        {
            try
            {
                // set message data to the service event of the update                
                ClientUpdatesServiceEventsHelper.Instance.UpdateArrived(message.ToEventArgs());

                // indicate consume succeed
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.ConsumeSucceeded };

            }
            catch (Exception ex)
            {
                // write to a log
                Logger.Error("Failed to receive GSM Reception test update from client", ex);

                // indicate Internal Errror
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.InternalError };
            }
        }

        #endregion  // IServiceBrokerMessageConsumerBlMessageHandler<IGsmReceptionTestClientUpdatePayload> Implementation


        #region IServiceBrokerMessageConsumerBlMessageHandler<IPanelTestModeEndStatusClientUpdatePayload> Implementation


        /// <summary>
        /// This handler follows the same pattern as the GSM handler. Only the payload type passed
        /// to ToEventArgs and the log text differ, so a failure can be traced to the panel
        /// test-mode end update.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IPanelTestModeEndStatusClientUpdatePayload message)
        {
            try
            {
                // set message data to the service event of the update                
                ClientUpdatesServiceEventsHelper.Instance.UpdateArrived(message.ToEventArgs());


                // indicate consume succeed
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.ConsumeSucceeded };

            }
            catch (Exception ex)
            {

                // write to a log
                Logger.Error("Failed to handle Panel Test Mode End update from client", ex);

                // indicate Internal Errror
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.InternalError };
            }
        }


        #endregion  // IServiceBrokerMessageConsumerBlMessageHandler<IPanelTestModeEndStatusClientUpdatePayload> Implementation


        #region IServiceBrokerMessageConsumerBlMessageHandler<IPanelTestModeStartStatusClientUpdatePayload> Implementation

        /// <summary>
        /// This handler has the same success and failure mapping as the other typed handlers. A
        /// test-mode start update reaches the helper through the same UpdateArrived call as a
        /// test-mode end update; only its event args, built by ToEventArgs, differ.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IPanelTestModeStartStatusClientUpdatePayload message)
        {
            try
            {
                // set message data to the service event of the update                
                ClientUpdatesServiceEventsHelper.Instance.UpdateArrived(message.ToEventArgs());

                // indicate consume succeed
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.ConsumeSucceeded };

            }
            catch (Exception ex)
            {

                // write to log
                Logger.Error("Failed to handle Panel Start Test Mode update from client", ex);

                // indicate Internal Errror
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.InternalError };
            }
        }

        #endregion // IServiceBrokerMessageConsumerBlMessageHandler<IPanelTestModeStartStatusClientUpdatePayload> Implementation


        #region IServiceBrokerMessageConsumerBlMessageHandler<IDeviceDetectionTestResultClientUpdatePayload> Implementation

        /// <summary>
        /// This handler turns device-detection results into event args and raises them the same way
        /// as the other updates. Exceptions are caught here and never reach the untyped dispatcher.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IDeviceDetectionTestResultClientUpdatePayload message)
        {
            try
            {
                // set message data to the service event of the update                
                ClientUpdatesServiceEventsHelper.Instance.UpdateArrived(message.ToEventArgs());

                // indicate consume succeed
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.ConsumeSucceeded };

            }
            catch (Exception ex)
            {

                // write to log
                Logger.Error("Failed to handle Device Detection result update from client", ex);

                // indicate Internal Errror
                return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.InternalError };
            }
        }

        #endregion // IServiceBrokerMessageConsumerBlMessageHandler<IDeviceDetectionTestResultClientUpdatePayload> Implementation


        #region IDisposable Implementation

        /// <summary>
        /// The body is empty, so calling it releases nothing and the instance can still handle
        /// messages afterwards.
        /// </summary>
        public void Dispose()
        {
            // nothing to dispose
        }

        #endregion // IDisposable Implementation
    }
}
