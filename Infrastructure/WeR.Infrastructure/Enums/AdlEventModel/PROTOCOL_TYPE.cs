namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The protocol an alert message came by.
    /// </summary>
    public enum PROTOCOL_TYPE
    {
        NONE,
        AD_LIB
    }
}
