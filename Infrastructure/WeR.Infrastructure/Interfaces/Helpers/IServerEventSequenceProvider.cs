using System;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    /// <summary>
    /// The sequence number of a server event, by its time.
    /// </summary>
    public interface IServerEventSequenceProvider
    {
        long GetSequence(DateTime utcTime);
    }
}
