namespace WeR.Infrastructure.TimeZone
{
    /// <summary>
    /// A time zone with its name translated into one language.
    /// </summary>
    public class TimeZoneDto
    {
        public int TimeZoneId { get; set; }
        /// <summary>
        /// The translated name; AdlTranslator outputs it for a #{tz} token.
        /// </summary>
        public string Name { get; set; }
    }
}
