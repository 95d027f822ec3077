/*
 * Data access for accounts: it checks a device serial against a vendor's range and saves a new
 * account with its children or pairs a device to one. It also hands out and marks in use a
 * vendor's free account numbers, updates status and name lookups, and reads or saves per-system
 * account states.
 */
using System;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Device;

namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// Accounts' data.
    /// </summary>
    public interface IAccountsDataAccess
    {
        bool CheckDeviceSerialNumberInRange(int vendorId, ApplianceTypes applianceType, long decimalSerialNumber);
        IDeviceAdl RegisterAccountAndChildren(IAddAccountAndChildren accountData);
        IDeviceAdl UpdateAccountAndPairDevice(IAddAccountAndChildren accountData);
        string GetVendorAvailableAccountNumber(int vendorId);
        void SetAvailableAccountInUse(int vendorId, string accountNumber);
        void UpdateAccountStatus(string accountNumber, string status);
        string GetAccountNameByAccountNumber(string accountNumber);
        IAccountState GetAccountState(string account, string systemName, string stateType);
        void SaveAccountState(string account, string systemName, string stateType, string stateValue, string additionalData, DateTime time);
    }
}
