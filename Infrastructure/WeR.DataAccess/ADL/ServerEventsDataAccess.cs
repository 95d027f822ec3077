using System;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace WeR.DataAccess.ADL
{
    public class ServerEventsDataAccess : IServerEventsDataAccess
    {
        public void SaveServerEvents(IServerEvent serverEvent, string serializedEvent) => throw new NotImplementedException();
    }
}
