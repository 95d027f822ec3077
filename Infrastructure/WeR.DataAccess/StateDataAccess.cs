using System;
using WeR.Infrastructure.States;

namespace WeR.DataAccess
{
    public class StateDataAccess : IStatesDataManager
    {
        public State GetSystemState(string account, int panelId, int stateVersion, int fromSequence, string deviceIdentifier) => throw new NotImplementedException();
        public DateTime GetDbTime() => SqlDataAccess.Scalar<DateTime>("SELECT now() AT TIME ZONE 'utc'");
    }
}
