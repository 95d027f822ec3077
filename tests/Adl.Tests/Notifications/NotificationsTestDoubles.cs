using System.Collections.Generic;
using System.Reflection;
using Adl.Tests.Parsing;
using BL.Parsing.ServerEvents;
using Unity;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.ServicePackages;

namespace Adl.Tests.Notifications
{
    internal static class NotificationsTestDoubles
    {
        /// <summary>
        /// Makes IocManager.Instance hand out the given object for <typeparamref name="T"/> (the code under test resolves it there).
        /// </summary>
        public static void Use<T>(T instance)
        {
            var container = (IUnityContainer)typeof(IocManager).GetField("_container", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(IocManager.Instance);
            container.RegisterInstance(typeof(T), null, instance, new Unity.Lifetime.ContainerControlledLifetimeManager());
        }

        public static IMobileApplicationPushDataWithUserData UserPushData(string vendorExternalId, int userId = 1, string token = "token-1",
            PushTypes pushType = PushTypes.Fcm)
        {
            var user = Fake<IBaseAdlUser>.Of(new() { ["get_VendorId"] = _ => 7, ["get_LanguageId"] = _ => 1 });
            var vendor = Fake<IVendor>.Of(new() { ["get_VendorExternalId"] = _ => vendorExternalId });
            return Fake<IMobileApplicationPushDataWithUserData>.Of(new()
            {
                ["get_User"] = _ => user,
                ["get_Vendor"] = _ => vendor,
                ["get_UserId"] = _ => userId,
                ["get_PanelId"] = _ => 30,
                ["get_PushToken"] = _ => token,
                ["get_PushType"] = _ => pushType,
                ["get_ApplicationType"] = _ => "app"
            });
        }

        public static AlertMsg Alert(EHCP_EVENT ehcpEvent, params (AlertAttributeTypeEnum Key, string Value)[] attributes)
        {
            var collection = new AlertAttributeCollection();
            foreach (var attribute in attributes)
            {
                collection.Add(new NotificationParameter { Key = attribute.Key, Value = attribute.Value });
            }

            return new AlertMsg
            {
                PanelId = 30,
                AlertAttributes = collection,
                SpecificEvent = Fake<IEHCP_EVENT_MESSAGE>.Of(new() { ["get_ehcpEvent"] = _ => ehcpEvent }),
                PanelTime = new DateTime(2024, 3, 1, 12, 0, 0),
                PanelUtcTime = new DateTime(2024, 3, 1, 10, 0, 0)
            };
        }
    }
}
