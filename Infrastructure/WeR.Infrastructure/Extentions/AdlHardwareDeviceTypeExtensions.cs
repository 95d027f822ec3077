using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Extentions
{
    public static class AdlHardwareDeviceTypeExtensions
    {
        /// <summary>
        /// The appliance type of a hardware device type (the one of the same name).
        /// </summary>
        public static ApplianceTypes ToApplianceTypes(this AdlHardwareDeviceTypeEnum hardwareDeviceType)
        {
            return (ApplianceTypes)Enum.Parse(typeof(ApplianceTypes), hardwareDeviceType.ToString());
        }
    }
}
