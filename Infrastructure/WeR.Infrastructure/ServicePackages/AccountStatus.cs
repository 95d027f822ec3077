namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// An account status a vendor defines.
    /// </summary>
    public class AccountStatus
    {
        public string DisplayName { get; set; }
        public bool IsDefault { get; set; }
    }
}
