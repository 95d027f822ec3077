namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The lock status changed (event code CLS).
    /// </summary>
    public interface IEHCP_CHANGE_LOCK_STATUS_INFORMATION : IEHCP_EVENT_MESSAGE
    {

    }
}
