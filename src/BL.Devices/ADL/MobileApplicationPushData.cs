/*
 * Holds one mobile app's push registration: user and panel ids, device details, push type and
 * token, creation and update times, a linked pairing object and a timing-info object. Each value
 * sits in a private field behind a get/set property with no checks, so callers fill and read it
 * freely. Only the timing info gets a default, from the constructor. ToString renders a subset of
 * the values as text lines.
 */
#region Namespaces

using System;
using System.Text;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Interfaces.Device;

#endregion

namespace BL.Devices.ADL;

public class MobileApplicationPushData : IMobileApplicationPushData
{
    #region Fields
    int _id;
    int _userId;
    int _panelId;
    string _applicationType;
    string _deviceIdentifier;
    string _deviceLabel;
    string _userAgent;
    string _applicationVersion;
    string _devicePlatform;
    string _deviceModel;
    string _deviceVersion;
    PushTypes _pushType;
    string _pushToken;
    string _notificationVersion;
    DateTime _createdUtc;
    DateTime _updatedUtc;

    /// <summary>
    /// Null on a new instance; stays null until a caller assigns a pairing.
    /// </summary>
    IDeviceMobilePairing _mobilePairing;
    IMobileApplicationPushDataTimingInfo _pushTimingInfo;

    #endregion

    #region Constructors
    public MobileApplicationPushData()
    {
        // Gives a new record a timing-info object so PushTimingInfo is not null at first; the
        // setter can still replace it, even with null.
        PushTimingInfo = new MobileApplicationPushDataTimingInfo();
    }

    #endregion

    #region IMobileApplicationPushData Members

    public int Id { get => _id; set => _id = value; }
    public int UserId { get => _userId; set => _userId = value; }
    public int PanelId { get => _panelId; set => _panelId = value; }
    public string ApplicationType { get => _applicationType; set => _applicationType = value; }
    public string DeviceIdentifier { get => _deviceIdentifier; set => _deviceIdentifier = value; }
    public string DeviceLabel { get => _deviceLabel; set => _deviceLabel = value; }
    public string UserAgent { get => _userAgent; set => _userAgent = value; }
    public string ApplicationVersion { get => _applicationVersion; set => _applicationVersion = value; }
    public string DevicePlatform { get => _devicePlatform; set => _devicePlatform = value; }
    public string DeviceModel { get => _deviceModel; set => _deviceModel = value; }
    public string DeviceVersion { get => _deviceVersion; set => _deviceVersion = value; }
    public PushTypes PushType { get => _pushType; set => _pushType = value; }
    public string PushToken { get => _pushToken; set => _pushToken = value; }
    public string NotificationVersion { get => _notificationVersion; set => _notificationVersion = value; }
    public DateTime CreatedUtc { get => _createdUtc; set => _createdUtc = value; }
    public DateTime UpdatedUtc { get => _updatedUtc; set => _updatedUtc = value; }
    public IDeviceMobilePairing MobilePairing { get => _mobilePairing; set => _mobilePairing = value; }
    public IMobileApplicationPushDataTimingInfo PushTimingInfo { get => _pushTimingInfo; set => _pushTimingInfo = value; }

    #endregion

    #region Object Overrides
    public override string ToString()
    {
        StringBuilder value = new StringBuilder();
        // Append adds no line break, so the type name runs straight into the first field, e.g.
        // "BL.Devices.ADL.MobileApplicationPushDataId:5".
        value.Append(base.ToString());
        // A null string property formats as empty, so a missing value shows as a bare label such
        // as "ApplicationType:".
        value.AppendLine(string.Format("Id:{0}", Id));
        value.AppendLine(string.Format("UserId:{0}", UserId));
        value.AppendLine(string.Format("PanelId:{0}", PanelId));
        value.AppendLine(string.Format("ApplicationType:{0}", ApplicationType));
        value.AppendLine(string.Format("DeviceIdentifier:{0}", DeviceIdentifier));
        // Label, user agent, versions, timestamps, pairing and timing info are left out of this
        // text.
        value.AppendLine(string.Format("DevicePlatform:{0}", DevicePlatform));
        value.AppendLine(string.Format("DeviceModel:{0}", DeviceModel));
        // Formats a defined enum value by its name, and an undefined one by its number.
        value.AppendLine(string.Format("PushType:{0}", PushType));
        value.AppendLine(string.Format("PushToken:{0}", PushToken));
        return value.ToString();
    }

    #endregion
}
