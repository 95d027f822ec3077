using System;
using WeR.Infrastructure.Interfaces.KafkaEvents;

namespace WeR.DataAccess.ADL
{
    public class KafkaEventsDataAccess : IExternalSystemEventsDataAccess
    {
        public IExternalSystemEventStates GetAccountStateForEvent(IExternalSystemEvent systemEvent) => throw new NotImplementedException();
        public IExternalSystemEventStateAndPreferences GetAccountStateForEventWithPreferences(IExternalSystemEvent systemEvent) => throw new NotImplementedException();
        public void SaveAccountArmState(IExternalSystemEventArm armEvent) => throw new NotImplementedException();
        public void SaveAccountPanicState(IExternalSystemEventPanic panicEvent) => throw new NotImplementedException();
        public void SaveAccountBitWiseState(IExternalSystemEvent systemEvent) => throw new NotImplementedException();
        public void SaveEvent(IExternalSystemEvent systemEvent, int accountStateId, string originalEvent) => throw new NotImplementedException();
    }
}
