/*
 * Builds push notification input messages from localized resource text, while subclasses supply
 * the push type filter, the vendor key filter and the message filling. Build resolves a fresh
 * message from the IoC container, looks up the resource named after the input's event type for the
 * user's vendor and language, and passes both to FillMessageData. CanHandle and Priority both
 * derive from PushType and AdditionalKey, so a builder that sets more filters matches fewer inputs
 * and scores higher. The localized push resources are cached in static state shared by every
 * builder subclass.
 */
namespace BL.Notifications.Push.Builder
{
    using System;
    using WeR.Infrastructure.Entites;
    using WeR.Infrastructure.Entites.Resources;
    using WeR.Infrastructure.Interfaces.Device;
    using WeR.Infrastructure.Interfaces.Notification;
    using WeR.Infrastructure.Interfaces.Resources;
    using WeR.Infrastructure.Logging;

    public abstract class PushNotificationInputMessageBuilderBase : IPushNotificationInputMessageBuilder
    {
        protected readonly Logger Logger = new Logger(typeof(PushNotificationInputMessageBuilderTorviDex), WeR.Infrastructure.Logging.Entites.WeRLogicalUnit.bl_notifications);
        private readonly IResourceLocalizedDataAccess _resourceLocalizedDataAccess;
        protected readonly IPushNotificationInputMessageBuilderEventFactory BuilderEventFactory;

        /// <summary>
        /// Dependencies come from the IoC container, so the container must be configured before any
        /// builder is constructed.
        /// </summary>
        protected PushNotificationInputMessageBuilderBase()
        {
            this._resourceLocalizedDataAccess = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IResourceLocalizedDataAccess>();
            this.BuilderEventFactory = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IPushNotificationInputMessageBuilderEventFactory>();
        }

        private static readonly object Locker = new object();
        /// <summary>
        /// Static, so one collection serves all instances and all subclasses; nothing here ever
        /// resets it.
        /// </summary>
        private static ResourceLocalizedValueDtoCollection _resourceValues = null;
        protected ResourceLocalizedValueDtoCollection ResourceValues
        {
            get
            {
                // Double-checked locking: the lock is taken only while the cache is empty. If the
                // load returns null, the cache stays empty and the next access loads again.
                if (PushNotificationInputMessageBuilderBase._resourceValues == null)
                {
                    lock (PushNotificationInputMessageBuilderBase.Locker)
                    {
                        if (PushNotificationInputMessageBuilderBase._resourceValues == null)
                        {
                            PushNotificationInputMessageBuilderBase._resourceValues = this._resourceLocalizedDataAccess.GetLocalizedResourcesForEntityType(WeR.Infrastructure.Enums.Resources.ResourceLocalizedEntityTypesEnum.Push);
                        }
                    }
                }

                return PushNotificationInputMessageBuilderBase._resourceValues;
            }
        }

        protected ResourceLocalizedValueDto GetResourceValue(string key, int languageId, int vendorId)
        {
            return this.ResourceValues.GetResource(key, vendorId: vendorId, languageId: languageId);
        }

        protected abstract void FillMessageData(IPushNotificationInputMessage message, PushNotificationInputMessageBuilderInput input, ResourceLocalizedValueDto resourceValueDto);

        protected string GetResourceKey(PushNotificationInputMessageBuilderInput input)
        {
            // The key is the enum member's name, so renaming an event type member changes which
            // resource is found.
            return input.EventType.ToString();
        }

        protected abstract string GetAdditionalKey();
        protected abstract PushTypes? GetPushType();

        protected IPushNotificationInputMessage GetPushNotificationInputMessageNewInstance()
        {
            return WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IPushNotificationInputMessage>();
        }

        public IPushNotificationInputMessage Build(PushNotificationInputMessageBuilderInput input)
        {
            // A new message is resolved on each call, so built messages do not share an instance.
            var message = this.GetPushNotificationInputMessageNewInstance();

            var vendorId = input.UserPushData.User.VendorId;
            var languageId = input.UserPushData.User.LanguageId;

            var key = this.GetResourceKey(input);

            var resourceValueDto = this.GetResourceValue(key, languageId, vendorId);

            this.FillMessageData(message, input, resourceValueDto);

            return message;
        }

        public bool CanHandle(PushNotificationInputMessageBuilderInput input)
        {
            var pushType = this.PushType;
            // A null push type means the builder accepts inputs of any push type.
            if (pushType != null)
            {
                var inputPushType = input.UserPushData.PushType;
                if (inputPushType != pushType)
                {
                    return false;
                }
            }

            // An empty or null key means the builder accepts any vendor. Otherwise the key must
            // equal the vendor's external id, ignoring case under the invariant culture.
            if (!string.IsNullOrEmpty(this.AdditionalKey))
            {
                if (!this.AdditionalKey.Equals(input.UserPushData.Vendor.VendorExternalId, StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        public int Priority
        {
            get
            {
                // The value grows with each filter set: both filters give 1+2+4=7, only the key
                // gives 5, only the push type gives 3, and neither gives 1.
                var result = 1;
                var pushType = this.PushType;
                if (pushType != null)
                {
                    result += 2;
                }

                if (!string.IsNullOrEmpty(this.AdditionalKey))
                {
                    result += 4;
                }

                return result;
            }
        }

        protected PushTypes? PushType
        {
            get
            {
                return this.GetPushType();
            }
        }

        protected string AdditionalKey
        {
            get
            {
                return this.GetAdditionalKey();
            }
        }
    }
}
