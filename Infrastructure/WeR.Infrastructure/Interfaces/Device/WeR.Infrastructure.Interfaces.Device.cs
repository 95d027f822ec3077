// Types of WeR.Infrastructure.Interfaces.Device that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// None of these interfaces declares a member, so an object resolved through one offers nothing
    /// until it is cast.
    /// </summary>
    public interface IActivityStatusDeviceDetails
    {
    }

    public interface IDeviceActivityIndexItem
    {
    }

    public interface IDeviceIndexContainer
    {
    }

    public interface IDeviceIndexItem
    {
    }

    public interface IDeviceNotifiedState
    {
    }

    public interface IDeviceNotifiedStateEventData
    {
    }

    public interface IDeviceStepCountInformation
    {
    }

    /// <summary>
    /// This is not IDevicesDataManagerAdl, which the device-bound token check resolves for push
    /// data; this one declares nothing.
    /// </summary>
    public interface IDevicesDataManager
    {
    }

    public interface IEHCP_DEVICE_DETECTION_TEST_RESULT
    {
    }
}
