namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// A panel of a registration.
    /// </summary>
    public interface IAccountPanel
    {
        string TimeZone { get; set; }
        string DtmfCode { get; set; }
    }
}
