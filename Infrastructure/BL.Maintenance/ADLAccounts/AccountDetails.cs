using WeR.Infrastructure.Interfaces.Account;

namespace BL.Maintenance.ADLAccounts
{
    /// <summary>
    /// The account part of a registration: its vendor and service package code, the number and package id it is given.
    /// </summary>
    public class AccountDetails : IAccountDetails
    {
        public int VendorId { get; set; }
        public string AccountNumber { get; set; }
        public int ServicePackageId { get; set; }
        public string ServicePackageCode { get; set; }
    }
}
