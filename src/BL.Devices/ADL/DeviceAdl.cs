/*
 * Holds the settable properties of one ADL device and derives its read-only DeviceType from two
 * inputs, IsCamera and ActivityType. Each of those two setters stores its value and then
 * recomputes the type, so DeviceType follows whichever was set last together with the current
 * value of the other. The constructor resolves the attribute and association collections from the
 * IoC container and links the association collection back to this instance.
 * RegistrationProcessStartUtc uses DateTime.MinValue as its "not started" marker, which
 * RegistrationProcessHasValue tests; every accessor carries a low-priority logging aspect.
 */
namespace BL.Devices.ADL;

using LORRITOR.Zeus.Core.Model.Api;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using System;
using BL;
using WeR.Infrastructure.Dto.Api;
using WeR.Infrastructure.Dto.ApiZeus;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Model;

/// <summary>
/// A device as defined by the ADL and used in Device communication
/// </summary>
public class DeviceAdl : IDeviceAdl
{     
    /// <summary>
    /// Activity Type
    /// </summary>
    private ActvtTypes _activityType;

    /// <summary>
    /// True if device is a camera
    /// </summary>
    private bool _isCamera;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceAdl"/> class.
    /// </summary>
    public DeviceAdl()
    {
        this.Id = -1;
        this.DeviceIdentifier = string.Empty;
        this.DeviceAttributes = IocManager.Instance.Resolve<IPanelInformationRecordAttributeCollection>();
        // Going through the property rather than the field runs SetDeviceType, so DeviceType is
        // already computed once construction ends, using the default ActivityType.
        this.IsCamera = false;
        // MinValue is the marker RegistrationProcessHasValue compares against, so a registration
        // start genuinely stored as MinValue would still read as not started.
        this.RegistrationProcessStartUtc = DateTime.MinValue;
        this.DeviceAssociations = IocManager.Instance.Resolve<IDeviceAssociationCollection>();
        // The back-reference lets the collection reach its owning device; since the
        // DeviceAssociations setter is private, outside code cannot swap in a collection that
        // lacks this link.
        this.DeviceAssociations.ParentDevice = this;
    }

    /// <inheritdoc/>
    public int DeviceFamily
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public DEVICE_TYPE? BaseDeviceType
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public AdlDeviceTypeEnum DeviceType
    {
        [LogAspect(AspectPriority.Low)]
        get;

        // Only SetDeviceType writes this, so callers change the type indirectly by setting
        // ActivityType or IsCamera.
        [LogAspect(AspectPriority.Low)]
        private set;
    }

    /// <inheritdoc/>
    public string DeviceIdentifier
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public int Id
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public string Serial
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public int DeviceId
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public ActvtTypes ActivityType
    {
        [LogAspect(AspectPriority.Low)]
        get
        {
            return this._activityType;
        }

        [LogAspect(AspectPriority.Low)]
        set
        {
            this._activityType = value;
            // Recomputing on every assignment keeps DeviceType in step; the order in which
            // ActivityType and IsCamera are set does not matter because each recompute reads both.
            this.SetDeviceType();
        }
    }

    /// <inheritdoc/>
    public string Label
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public IPanelInformationRecordAttributeCollection DeviceAttributes
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public bool IsCamera
    {
        [LogAspect(AspectPriority.Low)]
        get
        {
            return this._isCamera;
        }

        [LogAspect(AspectPriority.Low)]
        set
        {
            this._isCamera = value;
            // When this flag is true it overrides ActivityType entirely, so setting it back to
            // false lets the activity type decide again.
            this.SetDeviceType();
        }
    }

    /// <inheritdoc/>
    public DateTime CreatedUtc
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public DateTime UpdatedUtc
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public DateTime RegistrationProcessStartUtc
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public AdlHardwareDeviceTypeEnum? HardwareType
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    [LogAspect(AspectPriority.Low)]
    public bool RegistrationProcessHasValue()
    {
        // Any value other than MinValue counts as started, including times in the future.
        return this.RegistrationProcessStartUtc != DateTime.MinValue;
    }

    /// <inheritdoc/>
    public IDeviceAdl RelatedDevice
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        set;
    }

    /// <inheritdoc/>
    public IDeviceAssociationCollection DeviceAssociations
    {
        [LogAspect(AspectPriority.Low)]
        get;

        [LogAspect(AspectPriority.Low)]
        private set;
    }

    /// <summary>
    /// Sets the Device Type value based on various inputs
    /// </summary>
    [LogAspect(AspectPriority.Low)]
    private void SetDeviceType()
    {
        var type = AdlDeviceTypeEnum.Unknown;
        // Camera wins over every activity type: for example, IsCamera true with ActivityType
        // MOBILE_DEVICE yields Camera, not Mobile.
        if (this.IsCamera)
        {
            type = AdlDeviceTypeEnum.Camera;
        }
        else
        {
            switch (this.ActivityType)
            {
                // These owner, installer and admin activity types break without assigning, leaving
                // Unknown; an activity type that has no case here also falls out of the switch as
                // Unknown.
                case ActvtTypes.OWNER_WINDOWS:
                case ActvtTypes.REMOTE_MONITORING_LICENSEE:
                case ActvtTypes.INSTALLER:
                case ActvtTypes.OWNER_ADMIN:
                case ActvtTypes.INSTALLATION_ADMIN:
                case ActvtTypes.RETAIL_ADMIN:
                case ActvtTypes.SERVICE_ADMIN:
                    break;
                case ActvtTypes.OWNER:
                case ActvtTypes.USER:
                case ActvtTypes.OWNER_FULL_ADMIN:
                    type = AdlDeviceTypeEnum.ZeusUi;
                    break;
                case ActvtTypes.MOBILE_DEVICE:
                    type = AdlDeviceTypeEnum.Mobile;
                    break;
                // This IpCamera result comes from the activity type and differs from the Camera
                // value chosen by the IsCamera flag above.
                case ActvtTypes.CAMERA:
                    type = AdlDeviceTypeEnum.IpCamera;
                    break;
                case ActvtTypes.HARDWIRE_RESPONSE:
                    type = AdlDeviceTypeEnum.HardWire;
                    break;
                case ActvtTypes.WIFI_RESPONSE:
                    type = AdlDeviceTypeEnum.Wifi;
                    break;
                case ActvtTypes.ZIGBEE_RESPONSE:
                    type = AdlDeviceTypeEnum.Zigbee;
                    break;
                case ActvtTypes.DIY_RESPONSE:
                    type = AdlDeviceTypeEnum.EziArm;
                    break;
                case ActvtTypes.PANEL:
                    type = AdlDeviceTypeEnum.Zeus;
                    break;
                case ActvtTypes.GATEWAY:
                    type = AdlDeviceTypeEnum.Gateway;
                    break;
                case ActvtTypes.POSTMAN_DEVICE:
                    type = AdlDeviceTypeEnum.Postman;
                    break;
            }
        }

        // The property is written once per call from the local, so a type set by an earlier call
        // is replaced even when the new result is Unknown.
        this.DeviceType = type;
    }
}
