namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The arm mode changed.
    /// </summary>
    public interface IEHCP_EVENT_Arm_Mode_Changed : IEHCP_EVENT_MESSAGE
    {

    }
}
