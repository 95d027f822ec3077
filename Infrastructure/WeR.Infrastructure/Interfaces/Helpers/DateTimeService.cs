using System;
using System.Collections.Generic;
using System.Linq;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    /// <summary>
    /// The current time of each clock. The server's clocks stand for the panel's where no panel is named:
    /// the local clock for local and panel time, UTC for panel UTC time.
    /// </summary>
    public static class DateTimeService
    {
        public static DateTimeProviderValue Get(DateTimeProviderTypeEnum dateTimeType)
        {
            var utcNow = DateTime.UtcNow;
            return new DateTimeProviderValue
            {
                DateTimeType = dateTimeType,
                Value = dateTimeType == DateTimeProviderTypeEnum.PanelUtcTime ? utcNow : utcNow.ToLocalTime()
            };
        }

        public static IEnumerable<DateTimeProviderValue> GetAll()
        {
            return Enum.GetValues(typeof(DateTimeProviderTypeEnum)).Cast<DateTimeProviderTypeEnum>().Select(Get).ToList();
        }
    }
}
