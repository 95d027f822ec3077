using System;

namespace WeR.Infrastructure.Communication.EventUploader
{
    /// <summary>
    /// A subscriber's transmissions went into or out of error mode.
    /// </summary>
    public class SubscriberManagerTransmissionErrorEventArgs : EventArgs
    {
        public int Id { get; set; }
        public bool InErrorMode { get; set; }
    }
}
