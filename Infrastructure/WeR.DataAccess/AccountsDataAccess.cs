using System;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Device;

namespace WeR.DataAccess
{
    public class AccountsDataAccess : IAccountsDataAccess
    {
        public bool CheckDeviceSerialNumberInRange(int vendorId, ApplianceTypes applianceType, long decimalSerialNumber) => throw new NotImplementedException();
        public IDeviceAdl RegisterAccountAndChildren(IAddAccountAndChildren accountData) => throw new NotImplementedException();
        public IDeviceAdl UpdateAccountAndPairDevice(IAddAccountAndChildren accountData) => throw new NotImplementedException();
        public string GetVendorAvailableAccountNumber(int vendorId) => throw new NotImplementedException();
        public void SetAvailableAccountInUse(int vendorId, string accountNumber) => throw new NotImplementedException();
        public void UpdateAccountStatus(string accountNumber, string status) => throw new NotImplementedException();
        public string GetAccountNameByAccountNumber(string accountNumber) => throw new NotImplementedException();
        public IAccountState GetAccountState(string account, string systemName, string stateType) => throw new NotImplementedException();
        public void SaveAccountState(string account, string systemName, string stateType, string stateValue, string additionalData, DateTime time) => throw new NotImplementedException();
    }
}
