namespace WeR.Infrastructure.ServicePackages
{
    public class AccountStatuses : List<AccountStatus>
    {
        /// <summary>
        /// The status a vendor's active accounts get.
        /// </summary>
        public AccountStatus GetDefault()
        {
            return this.FirstOrDefault(o => o.IsDefault);
        }
    }
}
