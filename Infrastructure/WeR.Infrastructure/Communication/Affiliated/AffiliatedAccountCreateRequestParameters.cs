/*
 * A settable bag of strings holding the account number, owner name, phones, address and account
 * template. Nothing here checks, requires or fills any field, so each one may be null.
 */
namespace WeR.Infrastructure.Communication.Affiliated
{
    /// <summary>
    /// An account to open at the affiliated alarm centre.
    /// </summary>
    public class AffiliatedAccountCreateRequestParameters
    {
        public string Account { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string DevicePhone { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string AccountTemplate { get; set; }
    }
}
