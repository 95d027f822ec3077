using System;
using WeR.Infrastructure.Interfaces.Helpers;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    public class ServerEventSequenceProvider : IServerEventSequenceProvider
    {
        public long GetSequence(DateTime utcTime) => throw new NotImplementedException();
    }
}
