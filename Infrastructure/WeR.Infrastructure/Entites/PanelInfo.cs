namespace WeR.Infrastructure.Entites
{
    /// <summary>
    /// A panel's main data.
    /// </summary>
    public class PanelInfo
    {
        public int PanelId { get; set; }
        public int GroupId { get; set; }
    }
}
