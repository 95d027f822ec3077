/*
 * Describes a mobile application's push registration: its owner and panel, client device and app
 * details, push channel and token, and optional pairing and push-timing data.
 */
using System;
using WeR.Infrastructure.Entites;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// A mobile application registered for push notifications.
    /// </summary>
    public interface IMobileApplicationPushData
    {
        int Id { get; set; }
        /// <summary>
        /// Device-bound session tokens are accepted only when this matches the session user's id.
        /// </summary>
        int UserId { get; set; }
        int PanelId { get; set; }
        /// <summary>
        /// With DeviceIdentifier, this forms the pair that GetMobileApplicationPushData looks a
        /// registration up by.
        /// </summary>
        string ApplicationType { get; set; }
        string DeviceIdentifier { get; set; }
        string DeviceLabel { get; set; }
        string UserAgent { get; set; }
        string ApplicationVersion { get; set; }
        string DevicePlatform { get; set; }
        string DeviceModel { get; set; }
        string DeviceVersion { get; set; }
        PushTypes PushType { get; set; }
        string PushToken { get; set; }
        string NotificationVersion { get; set; }
        DateTime CreatedUtc { get; set; }
        DateTime UpdatedUtc { get; set; }
        IDeviceMobilePairing MobilePairing { get; set; }
        /// <summary>
        /// CanRun on this decides whether a push may be sent yet.
        /// </summary>
        IMobileApplicationPushDataTimingInfo PushTimingInfo { get; set; }
    }
}
