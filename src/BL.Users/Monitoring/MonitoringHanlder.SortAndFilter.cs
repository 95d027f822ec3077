/*
 * Orders and pages monitoring rows, narrows a resident's open alerts, and turns a movement XML
 * fragment into a per-device level. ManipulateListOfRows sorts by the requested column and
 * direction, then cuts one page using the filter's Skip and Take. FilterOpenAlertsByPreferences
 * builds an allowed alert-subtype list from the row and can also apply an optional event-type
 * list. ParseMovementLevel counts XML elements and divides the result by the device count. The
 * three methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Interfaces.Monitoring;
using LORRITOR.Zeus.Core.Model.Users;
using static LORRITOR.Zeus.Core.Model.Enums.AdlEventModelEnums;
using LORRITOR.Zeus.Core.Model.LocationMap;
using WeR.Infrastructure.Entites.Alerts;
using WeR.Infrastructure.Enums.Alerts;
using WeR.Infrastructure.Enums.Monitoring;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.Code;
using WeR.Infrastructure.Interfaces.Context;
using WeR.Infrastructure.Interfaces.Monitoring;
using WeR.Infrastructure.Utils.Logger;
using WeR.Infrastructure.Constants;
using WeR.Infrastructure.Dals;
using WeR.Infrastructure.Entites.Context;
using WeR.Infrastructure.Entites.Monitoring;
using ADLResources;
using LORRITOR.Zeus.Core.Model.Code;
using LORRITOR.Zeus.Core.Model.Card;
using BL.Users.User;
using WeR.Infrastructure.Enums.User;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Helpers;
using System.Xml.Linq;
using WeR.Infrastructure.Entites.Location;
using WeR.Infrastructure.Entites.User;
using LORRITOR.Zeus.Core.Model.Service;
using WeR.Infrastructure.Enums.AdlEventModel;
using static WeR.Infrastructure.Enums.User.GetMonitoringOrderByTypes;
using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure.Enums.Sort;
using WeR.Infrastructure.CustomExceptions;
using LORRITOR.Zeus.Core.Model.Cards;
using WeR.Infrastructure.Enums.Sort;
using System.Collections.Concurrent;

namespace BL.Users.Monitoring
{
    public partial class MonitoringHanlder : IMonitoringHanlder
    {
        /// <summary>
        /// Sorting always comes before paging, so Skip and Take count from the start of the fully
        /// ordered list rather than from the order the rows arrived in.
        /// </summary>
        private List<MonitoringResidentData> ManipulateListOfRows(List<MonitoringResidentData> list, IItemsFilter itemsFilter, GetMonitoringOrderByTypes orderBy, SortDirectionTypes sortType)
        {
            bool desc = sortType == SortDirectionTypes.Descending;

            // OverallStatus ignores sortType, so its ascending and descending requests give the
            // same order. An ascending AlarmTime request uses this same ordering.
            if (orderBy == GetMonitoringOrderByTypes.OverallStatus || (orderBy == GetMonitoringOrderByTypes.AlarmTime && !desc))
            {
                list = list.OrderBy(p => p.AlertStateType)
                .ThenByDescending(p => p.AlertSeverity)
                .ThenByDescending(p => p.IsAlretExists ? DateTime.MinValue : p.AlertStatusDateTime)
                .ToList();
            }
            else if (orderBy == GetMonitoringOrderByTypes.AlarmTime && desc)
            {
                // Each key here runs in the opposite direction from the branch above. The MaxValue
                // substitute on the next keys still places rows whose IsAlretExists is true last
                // within their group.
                list = list.OrderByDescending(p => p.AlertStateType)
                .ThenBy(p => p.AlertSeverity)
                .ThenBy(p => p.IsAlretExists ? DateTime.MaxValue : p.AlertStatusDateTime)
                .ToList();
            }
            else
            {
                // An orderBy value that no case matches leaves the list in its incoming order, but
                // the page is still cut from it.
                switch (orderBy)
                {
                    case GetMonitoringOrderByTypes.Id:
                        if (!desc)
                            list = list.OrderBy(p => p.GeneralId).ToList();
                        else
                            list = list.OrderByDescending(p => p.GeneralId).ToList();
                        break;
                    case GetMonitoringOrderByTypes.LocationTime:
                        if (!desc)
                            list = list.OrderBy(p => p.LocationTime).ToList();
                        else
                            list = list.OrderByDescending(p => p.LocationTime).ToList();
                        break;
                    case GetMonitoringOrderByTypes.FirstName:
                        if (!desc)
                            list = list.OrderBy(p => p.FirstName).ToList();
                        else
                            list = list.OrderByDescending(p => p.FirstName).ToList();
                        break;
                    case GetMonitoringOrderByTypes.Location:
                        if (!desc)
                            list = list.OrderBy(p => p.LastLocation).ToList();
                        else
                            list = list.OrderByDescending(p => p.LastLocation).ToList();
                        break;
                    case GetMonitoringOrderByTypes.Code:
                        if (!desc)
                            list = list.OrderBy(p => p.ResidentCode).ToList();
                        else
                            list = list.OrderByDescending(p => p.ResidentCode).ToList();
                        break;
                    case GetMonitoringOrderByTypes.ServicePackage:
                        if (!desc)
                            list = list.OrderBy(p => p.PanelServicePackage).ToList();
                        else
                            list = list.OrderByDescending(p => p.PanelServicePackage).ToList();
                        break;
                    case GetMonitoringOrderByTypes.ServicePackageCode:
                        if (!desc)
                            list = list.OrderBy(p => p.ServicePackageCode).ToList();
                        else
                            list = list.OrderByDescending(p => p.ServicePackageCode).ToList();
                        break;
                    case GetMonitoringOrderByTypes.EnableActiveService:
                        if (!desc)
                            list = list.OrderBy(p => p.EnableActiveService).ToList();
                        else
                            list = list.OrderByDescending(p => p.EnableActiveService).ToList();
                        break;
                    case GetMonitoringOrderByTypes.DeviceType:
                        if (!desc)
                            list = list.OrderBy(p => p.DeviceType).ToList();
                        else
                            list = list.OrderByDescending(p => p.DeviceType).ToList();
                        break;
                }
            }
            // If Skip is past the end of the list, or Take is zero, the result is an empty list
            // rather than an exception.
            return list.Skip(itemsFilter.Skip).Take(itemsFilter.Take).ToList();
        }

        /// <summary>
        /// Returns only the alerts whose AlertSubType is in the row's allowed list. If a type
        /// filter is given, each alert's iAlrtType must also be in it.
        /// </summary>
        private List<Alert> FilterOpenAlertsByPreferences(MonitoringResidentDTO row, List<Alert> aletrList, List<GetMonitoringEventTypes> eventTypesFilter)
        {
            int[] intEventTypeFilter = new int[0];
            bool isTypeFilterEmpty = true;
            // A null filter means any alert type is accepted. A non-null but empty filter sets
            // isTypeFilterEmpty to false and matches nothing, so it removes every alert.
            if (eventTypesFilter != null)
            {
                intEventTypeFilter = eventTypesFilter.Select(o => (int)o).ToArray();
                isTypeFilterEmpty = false;
            }


            var alertConfig = ToAlertConfig(row);

            // The subtype list built from the row's alert configuration is the allow-list used by
            // the match below.
            var alertSubTypes = ToSubTypesList(alertConfig);

            // FindAll returns a new list. The reassignment only rebinds the parameter locally, so
            // the caller's list is not changed.
            aletrList = aletrList.FindAll(p => alertSubTypes.Contains(p.AlertSubType) && (
                                                                                          isTypeFilterEmpty ||
                                                                                          !isTypeFilterEmpty &&
                                                                                          intEventTypeFilter.Contains(
                                                                                              p.iAlrtType)));
            return aletrList;
        }
        private float ParseMovementLevel(string movementXml, int devicesCount)
        {
            // When devicesCount is zero or negative, the method returns 0 instead of dividing.
            if (movementXml != "" && devicesCount > 0)
            {
                // The root wrapper lets a fragment with several top-level elements parse as one
                // document. Malformed content still makes XElement.Parse throw.
                movementXml = "<root>" + movementXml + "</root>";
                // Descendants counts elements at every depth. The division by 2 is integer
                // division before the float cast, so an odd remainder is lost. Example: 5 elements
                // and 2 devices give 5/2 = 2, then 2.0/2 = 1.0.
                return ((float)(XElement.Parse(movementXml).Descendants().Count() / 2)) / devicesCount;
            }
            else
                return 0;
        }

    }
}
