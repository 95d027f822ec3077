using System;
using System.Data;
using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.DataAccess
{
    public class AlertHandlerDataAccess : IAlertHadlerDataManagerAdl
    {
        public int AddToAlrtHndlrTbl(DateTime alertDateTime, string alertText) => throw new NotImplementedException();
        public void SetBypassForCpUsrTbl(int panelId, bool bypass) => throw new NotImplementedException();
        public int UpdateActvtAlrtStsTblAndGetMaxSubStsGrpId(int panelId, int deviceCode) => throw new NotImplementedException();
        public DataTable GetDataTableForSelect(string sql) => throw new NotImplementedException();
    }
}
