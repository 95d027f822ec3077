namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// An event that keeps alert attributes of its own.
    /// </summary>
    public interface IEHCP_Event_AttributeKeeper : IEHCP_EVENT_MESSAGE
    {
        IAlertAttributeCollection CalculateAttributes();
    }
}
