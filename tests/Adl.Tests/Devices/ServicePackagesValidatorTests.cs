/*
 * Checks ServicePackagesValidator and the device-to-action conversions against the basic service
 * package. xUnit runs the constructor afresh for each test: it registers the data-manager doubles
 * in IocManager.Instance and resets their static plan and state. Each test therefore starts from a
 * plan with BasicPackageId and a State that holds no users. Validate returns an empty string when
 * an action is allowed, and otherwise a refusal text that the tests search for fragments.
 */
using System;
using BL.Devices;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums.ServicePackages;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.States;
using Xunit;

namespace Adl.Tests.Devices
{
    [Collection("IocManager.Instance")]
    public class ServicePackagesValidatorTests
    {
        /// <summary>
        /// The package id the validator treats as basic in these tests. Another id, such as
        /// BasicPackageId + 1, refuses nothing.
        /// </summary>
        private const int BasicPackageId = 2;

        public ServicePackagesValidatorTests()
        {
            IocManager.Instance.RegisterType<IPanelsDataManager, GivenPanelsDataManager>();
            IocManager.Instance.RegisterType<IStatesDataManager, GivenStatesDataManager>();
            GivenPanelsDataManager.AccountPlan = new PanelServicePackage { Id = BasicPackageId };
            GivenStatesDataManager.SystemState = new State();
        }

        [Fact]
        public void Without_an_action_nothing_is_refused()
        {
            // A null action yields an empty string, which is the same result as an allowed action.
            Assert.Equal(string.Empty, new ServicePackagesValidator().Validate(1, null));
        }

        [Fact]
        public void The_basic_package_refuses_rules_video_history_and_ip_cameras_and_other_packages_refuse_nothing()
        {
            var validator = new ServicePackagesValidator();

            var rules = validator.Validate(1, new GivenAction(ServicePackageActionSourceEnum.Rules));
            var camera = validator.Validate(1, new GivenAction(ServicePackageActionSourceEnum.Configuration, ServicePackageActionCategoryEnum.IpCamera));

            Assert.Contains("\"Source\":\"Rules\"", rules);
            Assert.Contains("only rules with schedule trigger", rules);
            Assert.Contains("you cannot add Ip Camera", camera);
            Assert.Contains("cannot take comfort video", validator.Validate(1, new GivenAction(ServicePackageActionSourceEnum.DeviceVideo)));
            Assert.Contains("more then 5 days history", validator.Validate(1, new GivenAction(ServicePackageActionSourceEnum.DatesHistoryRequest)));

            // Switching the shared plan to id 3 turns the same Rules action from refused to
            // allowed.
            GivenPanelsDataManager.AccountPlan = new PanelServicePackage { Id = BasicPackageId + 1 };
            Assert.Equal(string.Empty, validator.Validate(1, new GivenAction(ServicePackageActionSourceEnum.Rules)));
        }

        [Fact]
        public void The_basic_package_lets_a_user_be_added_only_while_no_user_stands()
        {
            var validator = new ServicePackagesValidator();
            var addUser = new GivenAction(ServicePackageActionSourceEnum.Commands);
            // A user with DeletedTime set does not count, so with only this user on the panel the
            // add is allowed.
            GivenStatesDataManager.SystemState.UsersState.Add(new StateUser { DeletedTime = DateTime.UtcNow });

            Assert.Equal(string.Empty, validator.Validate(1, addUser));

            GivenStatesDataManager.SystemState.UsersState.Add(new StateUser());
            // One standing user reaches the basic limit of 1. The refusal reports Account as its
            // source, although the action came from Commands.
            var refusal = validator.Validate(1, addUser);

            Assert.Contains("\"Source\":\"Account\"", refusal);
            Assert.Contains("1 users are defined in the panel. According to panel service package only 1 user can be defined", refusal);
        }

        [Fact]
        public void Only_cameras_and_speakers_are_device_actions_of_a_service_package()
        {
            Assert.Equal(ServicePackageActionCategoryEnum.Camera, DeviceType.OnVifCamera.ConvertToAction());
            Assert.Equal(ServicePackageActionCategoryEnum.Speaker, DeviceType.Speaker.ConvertToAction());
            // A panel maps to no service-package action, so ConvertToAction gives null.
            Assert.Null(DeviceType.Panel.ConvertToAction());

            Assert.Equal(ServicePackageActionSourceEnum.Device, ServicePackageAction.CreateAddDeviceAction(DeviceType.Speaker).Source);
            // IPD500 maps to no action either, so the add-device action itself is null rather than
            // an action with no category.
            Assert.Null(ServicePackageAction.CreateAddDeviceAction(DeviceType.IPD500));
        }
    }
}
