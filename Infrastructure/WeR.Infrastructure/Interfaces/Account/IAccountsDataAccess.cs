using System;

namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// Reads and writes accounts and their states.
    /// </summary>
    public interface IAccountsDataAccess
    {
        string GetAccountNameByAccountNumber(string accountNumber);
        IAccountState GetAccountState(string account, string systemName, string stateType);
        void SaveAccountState(string account, string systemName, string stateType, string stateValue, string additionalData, DateTime updateUtcTime);
    }
}
