using System;
using WeR.Infrastructure.Interfaces.Helpers;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    public class DateTimeProvider : IDateTimeProvider
    {
        public DateTimeProviderValue Get(DateTimeProviderTypeEnum dateTimeType) => throw new NotImplementedException();
    }
}
