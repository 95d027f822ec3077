using System;
using WeR.Infrastructure.Interfaces.Helpers;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    public class DateTimeProvider : IDateTimeProvider
    {
        /// <summary>The server's time now: local time for Local, UTC otherwise.</summary>
        public DateTimeProviderValue Get(DateTimeProviderTypeEnum dateTimeType) =>
            new DateTimeProviderValue { DateTimeType = dateTimeType, Value = dateTimeType == DateTimeProviderTypeEnum.Local ? DateTime.Now : DateTime.UtcNow };
    }
}
