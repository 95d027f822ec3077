namespace WeR.Infrastructure.Entites.Account
{
    /// <summary>
    /// The time zone a panel is to be set to.
    /// </summary>
    public class PanelTimeZoneData
    {
        public int Id { get; set; }
        public int TimeZoneOffSet { get; set; }
    }
}
