namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// Reads values out of a device's raw attribute data.
    /// </summary>
    public interface IDeviceAttributeHandler
    {
        int? ParseDeviceAttributeSubversionValue(string rawAttributeData);
        int? ParseAttributeHexdecimalValue(string rawAttributeData, int len, int maxValue);
    }
}
