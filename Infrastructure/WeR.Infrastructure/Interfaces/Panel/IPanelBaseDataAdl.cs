namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// A panel's id and serial number.
    /// </summary>
    public interface IPanelBaseDataAdl
    {
        int PanelId { get; set; }
        string PanelSerial { get; set; }
    }
}
