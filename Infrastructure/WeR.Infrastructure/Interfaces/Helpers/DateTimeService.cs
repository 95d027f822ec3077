using System;
using System.Collections.Generic;
using System.Linq;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    /// <summary>
    /// The server's clocks: local time for Default, Local, Now and PanelTime (a time read with no panel
    /// named is the server's own), UTC for PanelUtcTime.
    /// </summary>
    public static class DateTimeService
    {
        public static DateTimeProviderValue Get(DateTimeProviderTypeEnum dateTimeType)
        {
            var now = DateTime.UtcNow;
            return new DateTimeProviderValue
            {
                DateTimeType = dateTimeType,
                Value = dateTimeType == DateTimeProviderTypeEnum.PanelUtcTime ? now : now.ToLocalTime()
            };
        }

        public static IEnumerable<DateTimeProviderValue> GetAll()
        {
            return Enum.GetValues(typeof(DateTimeProviderTypeEnum)).Cast<DateTimeProviderTypeEnum>().Select(Get).ToList();
        }
    }
}
