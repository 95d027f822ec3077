using System;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    /// <summary>
    /// A time read from one clock.
    /// </summary>
    public class DateTimeProviderValue
    {
        public DateTimeProviderTypeEnum DateTimeType { get; set; }
        public DateTime Value { get; set; }
    }
}
