using System;

namespace WeR.Infrastructure.Extenders
{
    public static class DateTimeExtender
    {
        /// <summary>
        /// The same time with its milliseconds (and smaller parts) dropped.
        /// </summary>
        public static DateTime RemoveMilliseconds(this DateTime dateTime)
        {
            return new DateTime(dateTime.Ticks - dateTime.Ticks % TimeSpan.TicksPerSecond, dateTime.Kind);
        }
    }
}
