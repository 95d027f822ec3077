/*
 * Holds a panel's configuration values as settable properties, with defaults set in the
 * constructor and a communication module taken from the IoC container.
 */
using System;
using LORRITOR.Zeus.Core.Model.PanelInformation.Device;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Model.PanelInformation.Device;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace BL.Parsing.PanelInformation
{
    public class PanelInformationRecordPanelConfiguration : IPanelInformationRecordPanelConfiguration
    {

        public PanelInformationRecordPanelConfiguration()
        {
            // Null is already the default for an int?, so this line only makes the starting state
            // explicit; the period stays null until a caller assigns a value.
            PeriodicTestPeriod = null;
            // Starts true, so callers must set it to false to turn it off.
            ClearPossibleFallFromSameActivityType = true;

            // Resolved once at construction, so IPanelConfigurationCommunicationModule must be
            // registered with IocManager before any instance is created; the private setter keeps
            // it from being replaced afterwards.
            CommunicationModules = IocManager.Instance.Resolve<IPanelConfigurationCommunicationModule>();
        }

        private int _activityReportIntervalMinutes;
        public int ActivityReportIntervalMinutes { get => _activityReportIntervalMinutes; set => _activityReportIntervalMinutes = value; }

        private int _NoActivityReportInterval;
        public int NoActivityReportInterval { get => _NoActivityReportInterval; set => _NoActivityReportInterval = value; }

        private int? _periodicTestPeriod;
        public int? PeriodicTestPeriod { get => _periodicTestPeriod; set => _periodicTestPeriod = value; }

        private Boolean _clearPossibleFallFromSameActivityType;
        public bool ClearPossibleFallFromSameActivityType { get => _clearPossibleFallFromSameActivityType; set => _clearPossibleFallFromSameActivityType = value; }

        private IPanelConfigurationCommunicationModule _communicationModules;
        public IPanelConfigurationCommunicationModule CommunicationModules { get => _communicationModules; private set => _communicationModules = value; }
    }
}
