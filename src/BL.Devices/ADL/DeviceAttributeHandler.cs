/*
 * Reads a device attribute's leading characters as a hexadecimal integer. It returns null for
 * blank text, text that is not hex, zero, or the caller's ceiling value.
 */
using System.Globalization;
using WeR.Infrastructure.Interfaces.Device;

namespace BL.Devices.ADL
{
    public class DeviceAttributeHandler : IDeviceAttributeHandler
    {
        public int? ParseDeviceAttributeSubversionValue(string rawAttributeData)
        {
            return ParseAttributeHexdecimalValue(rawAttributeData, 2, 255);
        }

        public int? ParseAttributeHexdecimalValue(string rawAttributeData, int len, int maxValue)
        {
            if (string.IsNullOrWhiteSpace(rawAttributeData))
                return null;
            // Only the first len characters are parsed. With len 2, "1A7" becomes "1A" and yields
            // 26. A string no longer than len is parsed whole.
            string v = rawAttributeData.Length > len ? rawAttributeData.Substring(0, len) : rawAttributeData;
            if (!int.TryParse(v,
                NumberStyles.HexNumber, CultureInfo.CurrentCulture, out var num))
                return null;
            // Zero and maxValue both mean "no value". For subversions, "00" and "FF" (255) both
            // give null.
            if (num == maxValue || 0 == num)
                return null;
            return num;
        }
    }
}
