/*
 * Caches, per panel id, the ids of the subscribers registered for that panel. It is backed by a
 * data access implementation chosen at run time by the PanelCacheMode system parameter. Refresh
 * replaces the whole map with every panel's data, and a lookup that misses asks the data access
 * for that single panel.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using LORRITOR.EventUploader.Infrastructure.Interfaces;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.EventUploader;
using WeR.Infrastructure.SystemParameters;

namespace LORRITOR.EventUploader.BE.PanelCache
{
    public class EupPanelCache : IEupPanelCache
    {
        private ConcurrentDictionary<int, int[]> _subscribersByPanelId;

        private readonly ISystemParametersManager _systemParametersManager;

        private const string CallerName = "EUP";
        private const string InstanceIdentifier = "Main";
        private const string PanelCacheKey = "PanelCacheMode";

        private static readonly object DictLock = new object();
        private static readonly object DataAccessLock = new object();

        private IPanelCacheDataAccess _dal;

        public EupPanelCache(ISystemParametersManager systemParametersManager)
        {
            _systemParametersManager = systemParametersManager;
        }

        public int[] GetPanelSubscribers(int panelId)
        {
            int[] subList;

            // The map is only assigned in Refresh, so Refresh, or a first use of
            // PanelCacheDataAccess, must have run before this lookup.
            if (_subscribersByPanelId.TryGetValue(panelId, out subList))
            {
                return subList;
            }

            subList = GetData(panelId);

            // Empty results are not cached, so a panel without subscribers is queried again on
            // each call. GetOrAdd keeps whichever array a concurrent caller stored first.
            if (subList.Length != 0)
            {
                return _subscribersByPanelId.GetOrAdd(panelId, o => subList);
            }

            return subList;
        }

        private int[] GetData(int panelId)
        {
            PanelSubscriberRegistration panelSubscriber = PanelCacheDataAccess.GetSinglePanelData(panelId);

            if (panelSubscriber == null)
            {
                return new List<int>().ToArray();
            }

            return panelSubscriber.Subscribers;
        }

        public void Refresh()
        {
            lock (DictLock)
            {
                // The new map replaces the old one in a single assignment, and ToDictionary throws
                // if two records share a PanelId.
                _subscribersByPanelId = new ConcurrentDictionary<int, int[]>(PanelCacheDataAccess.GetAllPanelsData().ToDictionary(s => s.PanelId, s => s.Subscribers));
            }
        }

        private IPanelCacheDataAccess PanelCacheDataAccess
        {
            get
            {
                lock (DataAccessLock)
                {
                    if (_dal == null)
                    {
                        string panelCacheMode;

                        _systemParametersManager.Get(new SystemParameterKey(PanelCacheKey, CallerName, InstanceIdentifier), out panelCacheMode);

                        // The mode value names the IoC registration to resolve.
                        _dal = IocManager.Instance.Resolve<IPanelCacheDataAccess>(panelCacheMode);

                        // _dal is assigned before this Refresh runs. Refresh reads
                        // PanelCacheDataAccess again, reentering both locks on this thread, and so
                        // gets the resolved instance instead of recursing.
                        Refresh();
                    }
                    return _dal;
                }
            }
        }
    }
}
