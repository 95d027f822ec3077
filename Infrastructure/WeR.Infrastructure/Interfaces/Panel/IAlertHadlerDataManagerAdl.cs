/*
 * Declares the alert handler's data operations: opening a handling session, setting a panel's
 * bypass flag, taking the next sub-status number, and running a caller's SELECT.
 */
using System.Data;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The alert handler's tables.
    /// </summary>
    public interface IAlertHadlerDataManagerAdl
    {
        int AddToAlrtHndlrTbl(DateTime alertDateTime, string alertText);
        void SetBypassForCpUsrTbl(int panelId, bool bypass);
        int UpdateActvtAlrtStsTblAndGetMaxSubStsGrpId(int panelId, string sessionCondition);
        DataTable GetDataTableForSelect(string sql);
    }
}
