namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// The account statuses of a vendor.
    /// </summary>
    public interface IAccountStatuses
    {
        /// <summary>
        /// The status a vendor's active accounts get.
        /// </summary>
        IAccountStatus GetDefault();
    }
}
