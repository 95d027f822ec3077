namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The signal of a detection (staff or resident tag, beacon) as the raw activity's signal id holds it.
    /// </summary>
    public enum ResidentActivityDeviceDetectionType
    {
    }
}
