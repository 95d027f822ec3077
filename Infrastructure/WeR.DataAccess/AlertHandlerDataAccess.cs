using System;
using System.Data;
using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.DataAccess
{
    public class AlertHandlerDataAccess : IAlertHadlerDataManagerAdl
    {
        /// <summary>Opens a handling session for an alert; its id.</summary>
        public int AddToAlrtHndlrTbl(DateTime alertDateTime, string alertText) => SqlDataAccess.Scalar<int>(
            "INSERT INTO AlrtHndlrTbl (dAlrtDateTime, sAlrtTxt) VALUES (@Time, @Text) RETURNING iAlrtHndlrId", ("Time", alertDateTime), ("Text", alertText));

        public void SetBypassForCpUsrTbl(int panelId, bool bypass) =>
            SqlDataAccess.Execute("UPDATE CpUsrTbl SET bBypass = @Bypass WHERE iCpId = @PanelId", ("PanelId", panelId), ("Bypass", bypass));

        /// <summary>
        /// The next sub-status number of the panel's alerts of the handling session, <paramref name="sessionCondition"/> being the caller's
        /// condition: the session and the alert groups it takes, e.g. "17 AND ([iAlertTypeId] =4)", built from numbers.
        /// </summary>
        public int UpdateActvtAlrtStsTblAndGetMaxSubStsGrpId(int panelId, string sessionCondition) => SqlDataAccess.Scalar<int>(
            "SELECT COALESCE(MAX(iSubStsId), 0) + 1 FROM ActvtAlrtStsTbl WHERE iCpId = @PanelId AND iAlrtHndlrId = " + sessionCondition, ("PanelId", panelId));

        /// <summary>The rows of the caller's SELECT statement.</summary>
        public DataTable GetDataTableForSelect(string sql) => SqlDataAccess.Table(sql);
    }
}
