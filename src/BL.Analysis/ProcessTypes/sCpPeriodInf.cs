namespace BL.Analysis.ProcessTypes
{
    /// <summary>
    /// A configuration override of a scenario period: the period, the alert type and device it is for, and the value.
    /// </summary>
    public class sCpPeriodInf
    {
        /// <summary>
        /// Scenario period start and end are kept as strings and are not parsed by this type.
        /// </summary>
        public string sSceStart { get; set; }
        public string sSceEnd { get; set; }
        public int iAlrtTypeId { get; set; }
        public int iDvId { get; set; }
        public int iCnfigVal { get; set; }
        public int iCnfigId { get; set; }
    }
}
