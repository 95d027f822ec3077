// Types of BL.Maintenance.ActivityProcess that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;

namespace BL.Maintenance.ActivityProcess
{
    public class ActivityProcessJobCollection : IActivityProcessJobCollection
    {
    }

    public class ActivityProcessJobItem : IActivityProcessJobItem
    {
    }
}
