using System;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// The period of service-package history asked for.
    /// </summary>
    public class ServicePackageHistoryFilterParameters
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
