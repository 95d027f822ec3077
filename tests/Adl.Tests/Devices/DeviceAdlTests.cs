/*
 * Checks that DeviceAdl derives DeviceType from ActivityType, mapping some activity types to
 * device kinds and others to Unknown. While IsCamera is set, it overrides that mapping. Before
 * each test, the constructor registers the two collection types in the shared container.
 */
using BL.Devices.ADL;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.PanelInformation;
using Xunit;

namespace Adl.Tests.Devices
{
    [Collection("IocManager.Instance")]
    public class DeviceAdlTests
    {
        public DeviceAdlTests()
        {
            IocManager.Instance.RegisterType<IPanelInformationRecordAttributeCollection, AttributeCollection>();
            IocManager.Instance.RegisterType<IDeviceAssociationCollection, DeviceAssociationCollection>();
        }

        [Theory]
        [InlineData(ActvtTypes.MOBILE_DEVICE, AdlDeviceTypeEnum.Mobile)]
        [InlineData(ActvtTypes.OWNER_FULL_ADMIN, AdlDeviceTypeEnum.ZeusUi)]
        [InlineData(ActvtTypes.PANEL, AdlDeviceTypeEnum.Zeus)]
        [InlineData(ActvtTypes.ZIGBEE_RESPONSE, AdlDeviceTypeEnum.Zigbee)]
        [InlineData(ActvtTypes.INSTALLER, AdlDeviceTypeEnum.Unknown)]
        [InlineData(ActvtTypes.Bedroom, AdlDeviceTypeEnum.Unknown)]
        public void The_device_type_follows_the_activity_type(ActvtTypes activityType, AdlDeviceTypeEnum expected)
        {
            // INSTALLER and Bedroom have no device kind of their own, so both read Unknown.
            var device = new DeviceAdl { ActivityType = activityType };

            Assert.Equal(expected, device.DeviceType);
        }

        [Fact]
        public void A_camera_is_a_camera_whatever_its_activity_type_until_it_is_one_no_more()
        {
            var device = new DeviceAdl { ActivityType = ActvtTypes.WIFI_RESPONSE, IsCamera = true };
            Assert.Equal(AdlDeviceTypeEnum.Camera, device.DeviceType);

            // DeviceType is worked out on each read: clearing IsCamera alone brings back the Wifi
            // kind of WIFI_RESPONSE.
            device.IsCamera = false;
            Assert.Equal(AdlDeviceTypeEnum.Wifi, device.DeviceType);
        }
    }
}
