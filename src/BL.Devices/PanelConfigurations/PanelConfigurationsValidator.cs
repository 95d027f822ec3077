/*
 * Checks a panel's configuration entries and returns the types of any whose values are rejected.
 * Only the virtual personal arming exit delay entry is checked: its value must appear in a
 * comma-separated list of available times stored as a system parameter for the panel's group. The
 * two data managers are resolved from the IoC container on first use and cached in fields. When
 * nothing fails, the result is null rather than an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.SystemParameters;

namespace BL.Devices.PanelConfigurations
{
    public class PanelConfigurationsValidator : IPanelConfigurationsValidator
    {
        private readonly Logger _logger = new Logger(typeof(PanelConfigurationsValidator), WeRLogicalUnit.ConfigurationServer);

        private IPanelsDataManager _panelsDataManager;
        private ISystemParametersDataManager _systemParametersDataManager;

        /// <summary>
        /// Resolved from the container on first access and reused afterwards.
        /// </summary>
        private IPanelsDataManager PanelsDataManager => _panelsDataManager ?? (_panelsDataManager = IocManager.Instance.Resolve<IPanelsDataManager>());
        private ISystemParametersDataManager SystemParametersDataManager => _systemParametersDataManager ?? (_systemParametersDataManager = IocManager.Instance.Resolve<ISystemParametersDataManager>());

        public IList<PanelConfigurationTypes> Validate(int panelId, PanelConfigurationCollection panelConfigurations)
        {
            try
            {
                _logger.DebugMethodEntrance(nameof(Validate), panelId, panelConfigurations.ToString());

                var panelConfigurationTypes = new List<PanelConfigurationTypes>();

                foreach (var panelConfiguration in panelConfigurations)
                {
                    switch (panelConfiguration.PanelConfigurationType)
                    {
                        case PanelConfigurationTypes.OnPhaseArmingExitDelayTime:
                            break;
                        case PanelConfigurationTypes.VirtualPersonalOnPhaseArmingExitDelayTime:
                            // Each failing entry adds its type, so repeated failing entries of
                            // this type add it more than once.
                            if (!ValidateArmingExitDelayTime(panelId, panelConfiguration.PanelConfigurationValue))
                            {
                                panelConfigurationTypes.Add(panelConfiguration.PanelConfigurationType);
                            }
                            break;

                    }
                }

                // Callers must test for null, since an all-valid collection never yields an empty
                // list.
                return panelConfigurationTypes.Count == 0 ? null : panelConfigurationTypes;

            }
            catch (Exception e)
            {
                _logger.Error(e, nameof(Validate), panelId, panelConfigurations.ToString());
                // Rethrows after logging so the original stack trace is kept.
                throw;
            }
            finally
            {
                _logger.DebugMethodExit(nameof(Validate), panelId, panelConfigurations.ToString());
            }
        }

        private bool ValidateArmingExitDelayTime(int panelId, object value)
        {
            var panelInfo = PanelsDataManager.GetPanelInfoById(panelId);
            // An unknown panel counts as a failed check.
            if (panelInfo == null)
            {
                return false;
            }

            // Keyed by the panel's group id, so every panel in one group shares the same list.
            var systemParameterKey = new SystemParameterKey("AvailableTimes", "ArmingExitDelay", $"{panelInfo.GroupId}");
            if (SystemParametersDataManager.Load(systemParameterKey, out string availableTimes))
            {
                // Exact string match with no trimming, so a stored list of "30,60" accepts a value
                // of 60, but a list of "30, 60" splits into "30" and " 60" and rejects it.
                return availableTimes.Split(',').Contains(value.ToString());
            }

            // A missing parameter also rejects the value.
            return false;
        }

    }
}
