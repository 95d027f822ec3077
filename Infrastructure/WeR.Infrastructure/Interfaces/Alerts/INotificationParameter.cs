using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// One attribute of an alert.
    /// </summary>
    public interface INotificationParameter
    {
        AlertAttributeTypeEnum Key { get; set; }
        string Value { get; set; }
    }
}
