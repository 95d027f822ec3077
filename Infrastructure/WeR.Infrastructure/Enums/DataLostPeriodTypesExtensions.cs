namespace WeR.Infrastructure.Enums
{
    public static class DataLostPeriodTypesExtensions
    {
        /// <summary>
        /// The reason a report shows for a missing period: the same names the daily report uses
        /// (<see cref="DailyReportMissingInformationTypes"/>).
        /// </summary>
        public static string ToReportString(this DataLostPeriodTypes type)
        {
            switch (type)
            {
                case DataLostPeriodTypes.InternetConnectionFailure:
                    return DailyReportMissingInformationTypes.InternetConnectionLost.ToString();
                case DataLostPeriodTypes.SensorMissingInformation:
                    return DailyReportMissingInformationTypes.LessThan5.ToString();
                case DataLostPeriodTypes.Undefined:
                    return DailyReportMissingInformationTypes.NoInformation.ToString();
                default:
                    return DailyReportMissingInformationTypes.DataLost.ToString();
            }
        }
    }
}
