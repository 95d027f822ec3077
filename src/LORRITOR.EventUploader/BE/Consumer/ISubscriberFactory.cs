/*
 * Declares a factory that yields an ISubscriberManager for an integer id.
 */
using LORRITOR.EventUploader.Infrastructure.Interfaces;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.BE.Consumer
{
    public interface ISubscriberFactory
    {
        ISubscriberManager Factory(int id);
    }
}
