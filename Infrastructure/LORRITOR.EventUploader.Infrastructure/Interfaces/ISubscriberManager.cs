using System;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Communication.EventUploader;

namespace LORRITOR.EventUploader.Infrastructure.Interfaces
{
    /// <summary>
    /// One subscriber of the event uploader: decides which events it gets and sends them to it.
    /// </summary>
    public interface ISubscriberManager : IDisposable
    {
        int Id { get; }

        event EventHandler<SubscriberManagerTransmissionErrorEventArgs> OnTransmissionErrorStateChanged;

        void Init(EupSubscriberManagerDto subscriberManagerDto);

        bool ShouldSend(IEupSubscriberManagerInternalServerMessagePayload message);

        MessageConsumerResponse SendMessage(IEupSubscriberManagerInternalServerMessagePayload message);
    }
}
