/*
 * Holds the account-side SQL: checking serials, opening accounts, pairing devices, handing out
 * vendor account numbers and keeping per-account state. Each method is one statement sent through
 * SqlDataAccess, so a multi-table change either runs together or not at all.
 * RegisterAccountAndChildren and UpdateAccountAndPairDevice both end with PairDeviceWithPhone,
 * which needs an earlier CTE named device that returns the new row. Reading a free account number
 * does not reserve it; only SetAvailableAccountInUse or the taken CTE of registration marks it
 * InUse.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using WeR.DataAccess.ADL;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Device;

namespace WeR.DataAccess
{
    public class AccountsDataAccess : IAccountsDataAccess
    {
        /// <summary>
        /// ApplianceType is matched by the enum's name. BETWEEN includes both ends, so serial 500
        /// fits a range from 100 to 500, and so does serial 100.
        /// </summary>
        public bool CheckDeviceSerialNumberInRange(int vendorId, ApplianceTypes applianceType, long decimalSerialNumber)
        {
            return SqlDataAccess.Scalar<bool>(
                "SELECT EXISTS (SELECT 1 FROM VendorSerialRanges WHERE VendorId = @VendorId AND ApplianceType = @ApplianceType AND @Serial BETWEEN FromSerial AND ToSerial)",
                ("VendorId", vendorId), ("ApplianceType", applianceType.ToString()), ("Serial", decimalSerialNumber));
        }
        /// <summary>
        /// Opens the account (named after its first user, its available number taken) with its panel, its users (residents,
        /// each linked to the panel with its alert preferences) and its first device, paired with the first user's phone;
        /// the device saved.
        /// </summary>
        public IDeviceAdl RegisterAccountAndChildren(IAddAccountAndChildren accountData)
        {
            var details = accountData.AccountDetails;
            // The first user is the main one: its name becomes the account name, its time zone
            // goes to the panel and its phone is paired with the device. First throws when Users
            // is empty.
            var mainUser = accountData.Users.First();
            // Each user is cut down to the keys the SQL reads from the JSON array. Preferences are
            // turned into a JSON string here, so PanelUsers gets them as text through
            // r->>'AlertPreferences', and a null stays SQL NULL.
            var users = accountData.Users.Select(o => new
            {
                o.UserName, o.FirstName, o.LastName, o.CellPhone, o.Password, o.ResidentCode, o.TimeZoneId,
                AlertPreferences = o.AlertPreferences == null ? null : JsonConvert.SerializeObject(o.AlertPreferences)
            });
            // The data-modifying CTEs run as one statement. The device CTE selects from panel, so
            // the device gets the new PanelId. The linked CTE joins each added user back to its
            // JSON element by UserName to pick up its preferences. Every user gets role Resident
            // and LanguageId 1. Only the first device of the list is inserted. Example: FirstName
            // "Ann" with an empty LastName gives "Ann " and, after Trim, the account name "Ann".
            return SqlDataAccess.QueryFirst(
                "WITH account AS (INSERT INTO Accounts (AccountNumber, AccountName, VendorId, ServicePackageId, CreatedUtc) VALUES (@Account, @AccountName, @VendorId, @ServicePackageId, now() AT TIME ZONE 'utc')), " +
                "taken AS (UPDATE VendorAvailableAccounts SET InUse = true WHERE VendorId = @VendorId AND AccountNumber = @Account), " +
                "panel AS (INSERT INTO Panels (AccountNumber, TimeZoneId) VALUES (@Account, @TimeZoneId) RETURNING PanelId), " +
                "added AS (INSERT INTO Users (UserName, FirstName, LastName, MobilePhone, Role, LanguageId, VendorId, Password, ResidentCode, TimeZoneId) " +
                "SELECT r->>'UserName', r->>'FirstName', r->>'LastName', r->>'CellPhone', 'Resident', 1, @VendorId, r->>'Password', r->>'ResidentCode', (r->>'TimeZoneId')::int " +
                "FROM jsonb_array_elements(@Users::jsonb) r RETURNING UserId, UserName), " +
                "linked AS (INSERT INTO PanelUsers (PanelId, UserId, AlertPreferences) SELECT panel.PanelId, added.UserId, r->>'AlertPreferences' " +
                "FROM panel, added JOIN jsonb_array_elements(@Users::jsonb) r ON r->>'UserName' = added.UserName), " +
                "device AS (INSERT INTO Devices (PanelId, Serial, HardwareType, CreatedUtc, UpdatedUtc) " +
                "SELECT PanelId, @Serial, @HardwareType, now() AT TIME ZONE 'utc', now() AT TIME ZONE 'utc' FROM panel RETURNING *), " +
                $"{PairDeviceWithPhone}",
                DevicesDataManagerAdl.ReadDevice,
                ("Account", details.AccountNumber), ("AccountName", $"{mainUser.FirstName} {mainUser.LastName}".Trim()), ("VendorId", details.VendorId),
                ("ServicePackageId", details.ServicePackageId), ("TimeZoneId", mainUser.TimeZoneId), ("Users", JsonConvert.SerializeObject(users)),
                ("Serial", accountData.Devices.First().SerialNumber), ("HardwareType", accountData.Devices.First().HardwareDeviceType), ("Phone", mainUser.CellPhone));
        }
        /// <summary>Pairs the first device, with the first user's phone, to that (existing) resident's panel, whose time zone and phone the user takes; the device saved.</summary>
        public IDeviceAdl UpdateAccountAndPairDevice(IAddAccountAndChildren accountData)
        {
            var mainUser = accountData.Users.First();
            // Only this first device is inserted and paired; any others in the list are ignored.
            var device = accountData.Devices.First();
            // The resident CTE updates the user even when no device is added. The device goes to
            // the user's lowest PanelId. A user with no PanelUsers row inserts no device, so the
            // statement returns no row.
            return SqlDataAccess.QueryFirst(
                "WITH resident AS (UPDATE Users SET TimeZoneId = @TimeZoneId, MobilePhone = @Phone WHERE UserId = @UserId), " +
                "device AS (INSERT INTO Devices (PanelId, Serial, HardwareType, CreatedUtc, UpdatedUtc) " +
                "SELECT PanelId, @Serial, @HardwareType, now() AT TIME ZONE 'utc', now() AT TIME ZONE 'utc' FROM PanelUsers WHERE UserId = @UserId " +
                $"ORDER BY PanelId LIMIT 1 RETURNING *), {PairDeviceWithPhone}",
                DevicesDataManagerAdl.ReadDevice, ("TimeZoneId", mainUser.TimeZoneId), ("Phone", mainUser.CellPhone), ("UserId", mainUser.Id),
                ("Serial", device.SerialNumber), ("HardwareType", device.HardwareDeviceType));
        }
        /// <summary>The end of a statement whose CTE "device" added a device: pairs it with the phone @Phone, and returns it.</summary>
        private const string PairDeviceWithPhone =
            "paired AS (INSERT INTO DeviceMobilePairings (InstallationDeviceId, MobilePhoneNumber) SELECT Id, @Phone FROM device) SELECT * FROM device";
        public string GetVendorAvailableAccountNumber(int vendorId)
        {
            // Takes the first free number in AccountNumber order and leaves it free; a vendor with
            // no free number yields no value.
            return SqlDataAccess.Scalar<string>("SELECT AccountNumber FROM VendorAvailableAccounts WHERE VendorId = @VendorId AND NOT InUse ORDER BY AccountNumber LIMIT 1", ("VendorId", vendorId));
        }
        public void SetAvailableAccountInUse(int vendorId, string accountNumber)
        {
            // Marks the number taken; a vendor and number with no row updates nothing.
            SqlDataAccess.Execute("UPDATE VendorAvailableAccounts SET InUse = true WHERE VendorId = @VendorId AND AccountNumber = @Account", ("VendorId", vendorId), ("Account", accountNumber));
        }
        public void UpdateAccountStatus(string accountNumber, string status)
        {
            // Sets the status on every Accounts row with this number; an unknown number changes
            // nothing.
            SqlDataAccess.Execute("UPDATE Accounts SET Status = @Status WHERE AccountNumber = @Account", ("Status", status), ("Account", accountNumber));
        }
        public string GetAccountNameByAccountNumber(string accountNumber)
        {
            // Reads one name from Accounts by its number.
            return SqlDataAccess.Scalar<string>("SELECT AccountName FROM Accounts WHERE AccountNumber = @Account", ("Account", accountNumber));
        }
        /// <summary>The state the account keeps for the system and state type; null when it keeps none.</summary>
        public IAccountState GetAccountState(string account, string systemName, string stateType) => SqlDataAccess.QueryFirst(
            "SELECT StateValue, AdditionalData FROM AccountStates WHERE AccountNumber = @Account AND SystemName = @SystemName AND StateType = @StateType",
            r => new AccountState { StateValue = r.Value<string>("StateValue"), AdditionalData = r.Value<string>("AdditionalData") },
            ("Account", account), ("SystemName", systemName), ("StateType", stateType));
        /// <summary>Keeps the state (in place of the one kept before) with the time it stands for.</summary>
        public void SaveAccountState(string account, string systemName, string stateType, string stateValue, string additionalData, DateTime time) => SqlDataAccess.Execute(
            "INSERT INTO AccountStates (AccountNumber, SystemName, StateType, StateValue, AdditionalData, StateTime) VALUES (@Account, @SystemName, @StateType, @StateValue, @AdditionalData, @Time) " +
            "ON CONFLICT (AccountNumber, SystemName, StateType) DO UPDATE SET StateValue = excluded.StateValue, AdditionalData = excluded.AdditionalData, StateTime = excluded.StateTime",
            ("Account", account), ("SystemName", systemName), ("StateType", stateType), ("StateValue", stateValue), ("AdditionalData", additionalData), ("Time", time));
    }
}
