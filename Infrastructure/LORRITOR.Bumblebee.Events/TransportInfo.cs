using System;

namespace LORRITOR.Bumblebee.Events
{
    /// <summary>
    /// How an events message travelled: its message id.
    /// </summary>
    public class TransportInfo
    {
        public Guid MessageId { get; set; }
    }
}
