/*
 * Gives the nested SystemStatus a sort order, by status first and severity second, and declares a
 * private set of alert types for the handler.
 */
using System;
using System.Collections.Concurrent;
using WeR.Infrastructure;
using WeR.Infrastructure.Entites.Monitoring;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Helpers.Monitoring;
using WeR.Infrastructure.Interfaces;
using WeR.Infrastructure.Interfaces.Monitoring;
using WeR.Infrastructure.Models;
using LORRITOR.Zeus.Core.Model;
using LORRITOR.Zeus.Core.Model.Enums;
using ADLResources;

namespace BL.Users.Monitoring
{
    public partial class MonitoringHanlder : IMonitoringHanlder
    {
        private partial class SystemStatus : IComparable<SystemStatus>
        {
            [Log(AttributePriority = 1)]
            public int CompareTo(SystemStatus compareElement)
            {
                try
                {
                    if (this.eSysStstus == compareElement.eSysStstus)
                    {
                        // Severity only decides between equal statuses, so two entries with the
                        // same status and severities 1 and 3 put the severity-1 entry first.
                        return this.Severity.CompareTo(compareElement.Severity);
                    }
                    else
                    {
                        return this.eSysStstus.CompareTo(compareElement.eSysStstus);
                    }
                }
                catch (Exception)
                {
                    // Any exception, such as a null compareElement, makes the pair compare as
                    // equal instead of stopping a sort.
                    return 0;
                }
            } // end CompareTo
        }

        private enum InnerMvcAlertTypes
        {
            NONE = 0,
            ACTIVITY = 1,
            PANIC = 2,
            VIDEO = 3,
            TECHNICAL = 4,
            /// <summary>
            /// USER_CMD jumps to 8, leaving 5 through 7 unassigned.
            /// </summary>
            USER_CMD = 8,
        }
    }
}
