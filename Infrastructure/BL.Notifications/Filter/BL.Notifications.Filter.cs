// Types of BL.Notifications.Filter that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Monitoring;
using WeR.Infrastructure.Interfaces.Notification.Filter;

namespace BL.Notifications.Filter
{
    public class ItemsFilter : IItemsFilter
    {
        public int Skip { get; set; }
        public int Take { get; set; }
    }

    public class RangeFilter : IRangeFilter
    {
    }
}
