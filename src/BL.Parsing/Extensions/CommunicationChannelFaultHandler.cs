/*
 * Reacts to parsed alert messages that report a communication channel fault by asking the panel
 * handler to remove the endpoint tied to that message's panel account and channel. Other events
 * pass through untouched. Any exception goes to the exception manager under the suppress policy,
 * so message handling continues.
 */
using System;




using WeR.Infrastructure.Interfaces.Extensions;

using WeR.Infrastructure.Interfaces.AdlEventModel;

using WeR.Infrastructure.ExceptionsHandler;

using WeR.Infrastructure.Enums;

using WeR.Infrastructure.Enums.AdlEventModel;

using WeR.Infrastructure.Interfaces.Panel;



namespace BL.Parsing.Extensions

{
    public class CommunicationChannelFaultHandler: IParsedMessageHandlerExtension

    {
        private readonly IAdlPanelHandler _panelHandler;
        public CommunicationChannelFaultHandler(IAdlPanelHandler panelHandler)
        {
            _panelHandler = panelHandler;
        }
        public void HandleParsedMessage(IAlertMsg message)
        {
            try
            {
                if (message.SpecificEvent.ehcpEvent == EHCP_EVENT.COMMUNICATION_CHANNEL_FAULT)
                {
                    // The pattern match also acts as the cast: an event tagged with the fault code
                    // but not implementing the fault interface is ignored.
                    if (message.SpecificEvent is IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT faultEvent)
                    {
                        _panelHandler.RemoveEndPointByPanelCommunicationModule(message.panelAccount, faultEvent.Channel);
                    }
                }
            }
            catch (Exception ex)
            {
                HandledExceptionManager.ProcessException(ExceptionHandlingPolicyTypeEnum.Suppress, ex);
            }

        }


    }
}
