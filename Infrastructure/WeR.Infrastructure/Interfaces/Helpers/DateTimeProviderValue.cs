using System;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    /// <summary>
    /// The time of one clock.
    /// </summary>
    public class DateTimeProviderValue
    {
        public DateTimeProviderTypeEnum DateTimeType { get; set; }
        public DateTime Value { get; set; }
    }
}
