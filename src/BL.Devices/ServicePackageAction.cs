/*
 * Describes an action to be checked against a service package as an immutable triple of source,
 * category and sub-category. Instances come only from the static factory methods, and each method
 * fixes one combination. The add-device action takes its category from the device type through the
 * converter extension and is null when that type has no mapping.
 */
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums.ServicePackages;
using WeR.Infrastructure.Infrastructure.AOP;
using WeR.Infrastructure.Interfaces.ServicePackages;

namespace BL.Devices
{
    public class ServicePackageAction : IServicePackageAction
    {
        private readonly ServicePackageActionSourceEnum _source;
        private readonly ServicePackageActionCategoryEnum _category;
        private readonly ServicePackageActionSubCategoryEnum _subCategory;

        /// <summary>
        /// Private, so every instance is built through a factory method and holds one of the fixed
        /// combinations below.
        /// </summary>
        private ServicePackageAction(ServicePackageActionSourceEnum source, ServicePackageActionCategoryEnum category, ServicePackageActionSubCategoryEnum subCategory)
        {
            _source = source;
            _category = category;
            _subCategory = subCategory;
        }

        public ServicePackageActionSourceEnum Source
        {
            [MethodLogger]
            get
            {
                return _source;
            }
        }

        public ServicePackageActionCategoryEnum Category
        {
            [MethodLogger]
            get
            {
                return _category;
            }
        }

        public ServicePackageActionSubCategoryEnum SubCategory
        {
            [MethodLogger]
            get
            {
                return _subCategory;
            }
        }

        public static ServicePackageAction CreateAddDeviceAction(DeviceType deviceType)
        {
            ServicePackageActionCategoryEnum? category = deviceType.ConvertToAction();
            // Unmapped device types produce no action at all, so callers must handle a null
            // result. For example, DeviceType.Speaker gives Device, Speaker, None.
            if (category == null)
            {
                return null;
            }

            // The cast unwraps the nullable value, which the check above ensures is present.
            return new ServicePackageAction(ServicePackageActionSourceEnum.Device, (ServicePackageActionCategoryEnum)category, ServicePackageActionSubCategoryEnum.None);
        }

        /// <summary>
        /// Adding a user carries no category or sub-category; only the Account source distinguishes
        /// it.
        /// </summary>
        public static ServicePackageAction CreateAddUserAction()
        {
            return new ServicePackageAction(ServicePackageActionSourceEnum.Account, ServicePackageActionCategoryEnum.None, ServicePackageActionSubCategoryEnum.None);
        }

        public static ServicePackageAction CreateStartVideoAction()
        {
            return new ServicePackageAction(ServicePackageActionSourceEnum.Stream, ServicePackageActionCategoryEnum.Video, ServicePackageActionSubCategoryEnum.Start);
        }

        public static ServicePackageAction CreateGetEventsHistoryAction()
        {
            return new ServicePackageAction(ServicePackageActionSourceEnum.History, ServicePackageActionCategoryEnum.HistoryVideoClips, ServicePackageActionSubCategoryEnum.Get);
        }
    }
}
