/*
 * Returns the database server's current time converted to UTC, so callers use the database clock.
 */
using System;
using WeR.Infrastructure.Interfaces.Helpers;

namespace WeR.DataAccess.TimeZone
{
    public class DateTimeProviderDataAccess : IDateTimeProviderDataAccess
    {
        public DateTime GetDbUtcTime() => SqlDataAccess.Scalar<DateTime>("SELECT now() AT TIME ZONE 'utc'");
    }
}
