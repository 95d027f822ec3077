/*
 * Tests the validator for the bed-sensor-to-PIR association and removal from a
 * DeviceAssociationCollection. The tests use three shared GivenDevice fixtures: a bedroom device,
 * a PIR and a Zigbee device. The constructor registers DeviceAssociation, and the validator under
 * its class name, in the shared container. The validator tests construct it directly.
 */
using BL.Devices.ADL;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.JsonEntities;
using Xunit;

namespace Adl.Tests.Devices
{
    [Collection("IocManager.Instance")]
    public class DeviceAssociationTests
    {
        /// <summary>
        /// Bedroom is set by activity type, while Pir and Zigbee are set by device type; the
        /// validator checks the parent and the child by these.
        /// </summary>
        private static readonly GivenDevice Bedroom = new() { DeviceIdentifier = "bed", ActivityType = ActvtTypes.Bedroom };
        private static readonly GivenDevice Pir = new() { DeviceIdentifier = "pir", DeviceType = AdlDeviceTypeEnum.PIR };
        private static readonly GivenDevice Zigbee = new() { DeviceIdentifier = "zig", DeviceType = AdlDeviceTypeEnum.Zigbee };

        public DeviceAssociationTests()
        {
            IocManager.Instance.RegisterType<IDeviceAssociation, DeviceAssociation>();
            IocManager.Instance.RegisterType<IDeviceAssociationValidator, DeviceAssociationValidatorBedSensorToPir>(nameof(DeviceAssociationValidatorBedSensorToPir));
        }

        [Fact]
        public void The_bed_to_PIR_validator_checks_only_its_association_and_accepts_a_bedroom_device_with_a_PIR()
        {
            var validator = new DeviceAssociationValidatorBedSensorToPir();

            // ShouldRun limits the validator to AuthorizateBedToPir, so a ReadOnly association
            // skips it.
            Assert.True(validator.ShouldRun(DeviceAssociationTypes.AuthorizateBedToPir));
            Assert.False(validator.ShouldRun(DeviceAssociationTypes.ReadOnly));
            // Validate returns without throwing for a bedroom parent and a PIR child.
            validator.Validate(Bedroom, Pir, DeviceAssociationTypes.AuthorizateBedToPir);
        }

        [Fact]
        public void The_bed_to_PIR_validator_refuses_a_parent_out_of_the_bedroom_and_a_device_that_is_no_PIR()
        {
            var validator = new DeviceAssociationValidatorBedSensorToPir();

            var notBedroom = Assert.Throws<BaseServerException>(() => validator.Validate(Zigbee, Pir, DeviceAssociationTypes.AuthorizateBedToPir));
            // The Zigbee device as parent fails the bedroom check, and as child it fails the PIR
            // check; each is reported with its own message.
            var notPir = Assert.Throws<BaseServerException>(() => validator.Validate(Bedroom, Zigbee, DeviceAssociationTypes.AuthorizateBedToPir));

            Assert.Equal(ResponseCode.DevAssociationInvalidTypes, notBedroom.Response);
            Assert.Contains("Parent device", notBedroom.Message);
            Assert.Equal(ResponseCode.DevAssociationInvalidTypes, notPir.Response);
            Assert.Contains("must be of type PIR", notPir.Message);
        }

        [Fact]
        public void Removing_an_association_finds_the_device_by_its_identifier()
        {
            var associations = new DeviceAssociationCollection { ParentDevice = Bedroom };
            associations.AddAssociation(Zigbee, DeviceAssociationTypes.ReadOnly);

            // Removal matches by identifier alone: a new device with only zig set removes the
            // entry, and removing Zigbee again returns false because nothing is left.
            Assert.True(associations.RemoveAssociation(new GivenDevice { DeviceIdentifier = "zig" }));
            Assert.False(associations.RemoveAssociation(Zigbee));
            Assert.Empty(associations);
        }
    }
}
