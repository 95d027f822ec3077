namespace LORRITOR.EventUploader.Transmitters.Affiliated.Common.Entities
{
    /// <summary>
    /// A static (heartbeat) broadcast to the affiliated alarm centre; CsNo is the centre's account number.
    /// </summary>
    public class AffiliatedStaticAlarm
    {
        public string CsNo { get; set; }
        public string EventCode { get; set; } = "HRT";
    }
}
