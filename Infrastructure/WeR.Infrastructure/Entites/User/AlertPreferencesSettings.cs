/*
 * Fourteen nullable flags, one per alert kind, with camelCase names. A null flag is distinct from
 * false in the object itself, so code reading it must decide what null means.
 */
namespace WeR.Infrastructure.Entites.User
{
    /// <summary>
    /// Which kinds of alerts a resident's caregivers want (unset: not wanted).
    /// </summary>
    public class AlertPreferencesSettings
    {
        /// <summary>
        /// Reading a flag with == true makes null count as false.
        /// </summary>
        public bool? abnormalActivity { get; set; }
        public bool? lowActivity { get; set; }
        public bool? presence { get; set; }
        public bool? excessiveActivity { get; set; }
        public bool? notAtHome { get; set; }
        public bool? doorOpen { get; set; }
        public bool? unexpectedEntryExit { get; set; }
        public bool? possibleFall { get; set; }
        public bool? sos { get; set; }
        public bool? waterLeakage { get; set; }
        public bool? smoke { get; set; }
        public bool? extremeTemperature { get; set; }
        public bool? gas { get; set; }
        public bool? technical { get; set; }
    }
}
