namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// An alert message of the health-care server. Its members come with the parts that read them (notifications, parsing).
    /// </summary>
    public interface IAlertMsg
    {
    }
}
