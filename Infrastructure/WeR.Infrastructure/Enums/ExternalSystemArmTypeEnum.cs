namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The arm state of an external system panel.
    /// </summary>
    public enum ExternalSystemArmTypeEnum
    {
        Disarmed,
        Away,
        Stay,
        ArmedNight
    }
}
