namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// How sure the panel is that it heard a call for help.
    /// </summary>
    public class VoicePanicAlarmData
    {
        public int ConfidenceLevel { get; set; }
    }
}
