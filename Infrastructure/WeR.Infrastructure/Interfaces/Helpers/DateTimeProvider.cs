using WeR.Infrastructure.Interfaces.Helpers;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    public class DateTimeProvider : IDateTimeProvider
    {
        /// <summary>The server's time now, as DateTimeService gives it: UTC for PanelUtcTime, local time otherwise.</summary>
        public DateTimeProviderValue Get(DateTimeProviderTypeEnum dateTimeType) => DateTimeService.Get(dateTimeType);
    }
}
