namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A panic alarm raised by voice.
    /// </summary>
    public interface IEHCP_VOICE_PANIC_ALARM : IEHCP_EVENT_MESSAGE
    {
        VoicePanicAlarmData VoicePanicAlarm { get; set; }
    }
}
