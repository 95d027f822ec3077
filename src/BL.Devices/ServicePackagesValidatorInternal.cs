/*
 * Checks a panel's service-package limits and returns either an empty string or the text of a
 * validation-error tree. One entry point checks a single requested action, and only when the
 * panel's account plan is the basic one. The other checks the panel's current users and devices,
 * for a downgrade. Both build one PanelServicePackageValidationError, pass it to the private check
 * methods to fill, then turn it into the result. AddValidationError groups messages by source,
 * category and subcategory.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.States;
using WeR.Infrastructure.Enums.ServicePackages;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using PostSharp.Patterns.Diagnostics;

namespace BL.Devices
{
    internal class ServicePackagesValidatorInternal : IServicePackagesValidator
    {
        /// <summary>
        /// Account plan Id that turns on the per-action checks in the first Validate overload; any
        /// other plan Id, or no plan, lets every action through.
        /// </summary>
        private const int BasicServicePackageId = 2;
        /// <summary>
        /// Logs under the ServicePackagesValidator type in the Analytics logical unit; used for
        /// entry, exit and error records in every method.
        /// </summary>
        private readonly Logger _logger = new Logger(typeof(ServicePackagesValidator), WeRLogicalUnit.Analytics);

        private IStatesDataManager _statesDataManager;
        /// <summary>
        /// Resolved from the IoC container on first access and cached in the backing field, so
        /// later calls reuse the same instance.
        /// </summary>
        private IStatesDataManager StatesDataManager
        {
            [Log(AttributeExclude = true)]
            get
            {
                return _statesDataManager ??
                       (_statesDataManager = IocManager.Instance.Resolve<IStatesDataManager>());
            }
        }

        private IPanelsDataManager _panelsDataManager;
        /// <summary>
        /// Lazily resolved and cached the same way as StatesDataManager; only used to read the
        /// panel's account plan.
        /// </summary>
        private IPanelsDataManager PanelsDataManager
        {
            [Log(AttributeExclude = true)]
            get { return _panelsDataManager ?? (_panelsDataManager = IocManager.Instance.Resolve<IPanelsDataManager>()); }
        }

        /// <summary>
        /// Returns an empty string when the action is allowed, otherwise the serialized error tree.
        /// Sources, and Configuration categories, that the switch does not name add no error.
        /// </summary>
        [Log(AttributeExclude = true)]
        public string Validate(int panelId, IServicePackageAction action)
        {
            try
            {
                _logger.DebugMethodEntrance("Validate", new object[] { panelId, action });

                // The error sources list must exist before any check runs, because
                // AddValidationError searches and appends to it without a null check.
                var validationError = new PanelServicePackageValidationError()
                {
                    ValidationErrorSources = new List<ValidationErrorSource>(),
                };

                var accountPlan = PanelsDataManager.GetAccountPlan(panelId);
                // A null plan is treated as not basic, so the action passes with no error.
                if (accountPlan != null && accountPlan.Id == BasicServicePackageId)
                {
                    switch (action.Source)
                    {
                        case ServicePackageActionSourceEnum.Commands:
                            // The system state is fetched only in the branches that count users or
                            // devices; the other branches decide from the action alone.
                            var currentState = StatesDataManager.GetSystemState(null, panelId, 1, 0, null);
                            ValidateActionUsers(currentState, validationError);

                            break;
                        case ServicePackageActionSourceEnum.Configuration:
                            switch (action.Category)
                            {
                                case ServicePackageActionCategoryEnum.Device:
                                    currentState = StatesDataManager.GetSystemState(null, panelId, 1, 0, null);
                                    ValidateActionIpds(currentState, validationError);

                                    break;
                                case ServicePackageActionCategoryEnum.IpCamera:
                                    // An IP camera configuration action is rejected outright on
                                    // the basic plan, whatever the current camera count.
                                    AddValidationError(validationError, action, "According to panel service package you cannot add Ip Camera");
                                    break;
                            }

                            break;
                        case ServicePackageActionSourceEnum.Rules:
                            // This branch adds the error for every Rules action it receives,
                            // without inspecting the rule itself.
                            AddValidationError(validationError, action, "According to panel service package only rules with schedule trigger can be defined");
                            break;
                        case ServicePackageActionSourceEnum.DeviceVideo:
                            AddValidationError(validationError, action, "According to panel service package you cannot take comfort video");
                            break;
                        case ServicePackageActionSourceEnum.DatesHistoryRequest:
                            AddValidationError(validationError, action, "According to panel service package you cannot get more then 5 days history");
                            break;
                    }

                }

                // The error text comes from the container's own ToString, so an empty list is the
                // only case that yields an empty string.
                return validationError.ValidationErrorSources.Count == 0 ? string.Empty : validationError.ToString();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Validate", new object[] { panelId, action });
                // A bare throw rethrows the original exception with its stack trace after the
                // error is logged.
                throw;
            }
            finally
            {
                // Runs on success and on failure, so every entrance log has a matching exit log.
                _logger.DebugMethodExit("Validate", new object[] { panelId, action });
            }
        }
       
        /// <summary>
        /// Checks whether the panel's current users and devices fit the package limits. The package
        /// limits come from ServicePackagesValidator, and targetPackageId is used here only in the
        /// log records.
        /// </summary>
        [Log(AttributeExclude = true)]
        public string Validate(int panelId, int targetPackageId)
        {
            try
            {
                _logger.DebugMethodEntrance("Validate", new object[] { panelId, targetPackageId });

                var currentState = StatesDataManager.GetSystemState(null, panelId, 1, 0, null);
                var validationError = new PanelServicePackageValidationError()
                {
                    ValidationErrorSources = new List<ValidationErrorSource>(),
                };

                // Users are checked before devices, so user errors are added to the container
                // first. Both checks always run, so one result can hold several errors.
                ValidateUsers(currentState, validationError);

                ValidateDevices(currentState, validationError);

                return validationError.ValidationErrorSources.Count == 0 ? string.Empty : validationError.ToString();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Validate", new object[] { panelId, targetPackageId });
                throw;
            }
            finally
            {
                _logger.DebugMethodExit("Validate", new object[] { panelId, targetPackageId });
            }
        }

        /// <summary>
        /// Runs the IPD check and then the IP camera check against the same state and the same
        /// error container.
        /// </summary>
        [Log(AttributeExclude = true)]
        private void ValidateDevices(State state, PanelServicePackageValidationError panelServicePackageValidationError)
        {
            #region Devices

            ValidateIpds(state, panelServicePackageValidationError);

            #endregion

            #region Ip Cameras

            ValidateIpCameras(state, panelServicePackageValidationError);

            #endregion
        }

        [Log(AttributeExclude = true)]
        private void ValidateIpCameras(State state, PanelServicePackageValidationError panelServicePackageValidationError)
        {
            _logger.DebugMethodEntrance("ValidateIpCameras", new object[] { state, panelServicePackageValidationError });

            // Counts only devices that are not soft-deleted and whose DeviceType is set and equal
            // to IPCamera; devices with no type are skipped.
            var ipcameras =
                state.DevicesState.Count(
                    d => !d.DeletedTime.HasValue && d.DeviceType.HasValue && d.DeviceType.Value == (int)DeviceType.IPCamera);

            var allowedIpCameras = ServicePackagesValidator.GetAvailableMaxDevices(DeviceType.IPCamera);

            // Strictly greater than: a panel exactly at the limit may still downgrade. For
            // example, with a limit of 1, one camera passes and two cameras fail.
            if (ipcameras > allowedIpCameras)
            {
                AddValidationError(panelServicePackageValidationError,
                    ServicePackageAction.CreateAddDeviceAction(DeviceType.IPCamera),
                    "You cannot downgrade a service level from Premium to Basic while an IP Camera is still connected to the user’s Hub.  Please ask the user to disconnect the IP Camera and then try again.");
            }

            _logger.DebugMethodExit("ValidateIpCameras", state, panelServicePackageValidationError);
        }

        [Log(AttributeExclude = true)]
        private void ValidateActionIpds(State state, PanelServicePackageValidationError panelServicePackageValidationError)
        {
            _logger.DebugMethodEntrance("ValidateActionIpds", new object[] { state, panelServicePackageValidationError });

            #region Ipds

            // The same IPD count as ValidateIpds: IPD500 devices that are not deleted and have a
            // type set.
            var ipds =
                state.DevicesState.Count(
                    d => !d.DeletedTime.HasValue && d.DeviceType.HasValue && d.DeviceType.Value == (int)DeviceType.IPD500);

            var allowedIpds = ServicePackagesValidator.GetAvailableMaxDevices(DeviceType.IPD500);

            // Greater than or equal, because the action would add one more device. With a limit of
            // 1 and one IPD present, 1 >= 1 rejects the add, and the message reads "1 IPDs are
            // defined in the panel. According to panel service package only 1 IPD can be defined".
            if (ipds >= allowedIpds)
            {
                AddValidationError(panelServicePackageValidationError,
                    ServicePackageAction.CreateAddDeviceAction(DeviceType.IPD500),
                    string.Format("{0} IPDs are defined in the panel. According to panel service package only {1} IPD{2} can be defined", ipds, allowedIpds, allowedIpds == 1 ? "" : "s"));
            }

            #endregion

            _logger.DebugMethodExit("ValidateActionIpds", state, panelServicePackageValidationError);
        }

        [Log(AttributeExclude = true)]
        private void ValidateIpds(State state, PanelServicePackageValidationError panelServicePackageValidationError)
        {
            _logger.DebugMethodEntrance("ValidateIpds", new object[] { state, panelServicePackageValidationError });

            #region Ipds

            var ipds =
                state.DevicesState.Count(
                    d => !d.DeletedTime.HasValue && d.DeviceType.HasValue && d.DeviceType.Value == (int)DeviceType.IPD500);

            var allowedIpds = ServicePackagesValidator.GetAvailableMaxDevices(DeviceType.IPD500);

            // Strictly greater than, since this checks devices already present, not one being
            // added. With a limit of 1, one IPD passes and two fail.
            if (ipds > allowedIpds)
            {
                AddValidationError(panelServicePackageValidationError,
                    ServicePackageAction.CreateAddDeviceAction(DeviceType.IPD500),
                    "You cannot downgrade a service level from Premium to Basic while more than one Camera Detectors (IPD) are connected to the user’s Hub.  Please ask the user to remove extra Camera Detectors and then try again.");
            }

            #endregion

            _logger.DebugMethodExit("ValidateIpds", state, panelServicePackageValidationError);
        }

        [Log(AttributeExclude = true)]
        private void ValidateActionUsers(State state, PanelServicePackageValidationError panelServicePackageValidationError)
        {
            _logger.DebugMethodEntrance("ValidateActionUsers", new object[] { state, panelServicePackageValidationError });

            #region Users

            // Counts every user whose DeletedTime is unset; soft-deleted users do not count toward
            // the limit.
            var users =
                state.UsersState.Count(
                    u => !u.DeletedTime.HasValue);

            var allowedUsers = ServicePackagesValidator.GetAvailableMaxUsers();

            // Greater than or equal, because the command would add a user. With a limit of 1 and
            // one active user, 1 >= 1 rejects it, and the plural suffix is dropped for a limit of
            // 1.
            if (users >= allowedUsers)
            {
                AddValidationError(panelServicePackageValidationError,
                    ServicePackageAction.CreateAddUserAction(),
                    string.Format("{0} users are defined in the panel. According to panel service package only {1} user{2} can be defined", users, allowedUsers, allowedUsers == 1 ? "" : "s"));
            }

            #endregion

            _logger.DebugMethodExit("ValidateActionUsers", state, panelServicePackageValidationError);
        }
       
        [Log(AttributeExclude = true)]
        private void ValidateUsers(State state, PanelServicePackageValidationError panelServicePackageValidationError)
        {
            _logger.DebugMethodEntrance("ValidateUsers", new object[] { state, panelServicePackageValidationError });

            #region Users

            // Same active-user count as ValidateActionUsers, but compared against the limit
            // without the room for one more.
            var users =
                state.UsersState.Count(
                    u => !u.DeletedTime.HasValue);

            var allowedUsers = ServicePackagesValidator.GetAvailableMaxUsers();

            // Strictly greater than: one active user with a limit of 1 passes (1 > 1 is false),
            // and two fail.
            if (users > allowedUsers)
            {
                AddValidationError(panelServicePackageValidationError, ServicePackageAction.CreateAddUserAction(), "You cannot downgrade a service level from Premium to Basic while more than one user is connected to the Hub.  Please ask the master user to remove any extra defined users and then try again.");
            }

            #endregion

            _logger.DebugMethodExit("ValidateUsers", state, panelServicePackageValidationError);
        }

        /// <summary>
        /// Adds the message to the tree under the action's source, category and subcategory,
        /// creating each missing level on the way down. Each node is matched by value, so repeated
        /// calls with equal keys share one node.
        /// </summary>
        [Log(AttributeExclude = true)]
        private void AddValidationError(PanelServicePackageValidationError container, IServicePackageAction action, string message)
        {
            var source = container.ValidationErrorSources.FirstOrDefault(s => s.Source == action.Source);
            if (source == null)
            {
                source = new ValidationErrorSource()
                {
                    Source = action.Source,
                    ValidationErrorCategories = new List<ValidationErrorCategory>(),
                };

                container.ValidationErrorSources.Add(source);
            }

            // Categories are matched only within the source found or created above, so the same
            // category under two sources makes two separate nodes.
            var category = source.ValidationErrorCategories.FirstOrDefault(c => c.Category == action.Category);
            if (category == null)
            {
                category = new ValidationErrorCategory()
                {
                    Category = action.Category,
                    ValidationErrorSubCategories = new List<ValidationErrorSubCategory>()
                };

                source.ValidationErrorCategories.Add(category);
            }

            // If a subcategory with this key already exists, nothing is changed. The first message
            // stored for a given source, category and subcategory is kept, and later messages for
            // that key are dropped.
            var subCategory = category.ValidationErrorSubCategories.FirstOrDefault(sc => sc.SubCategory == action.SubCategory);
            if (subCategory == null)
            {
                subCategory = new ValidationErrorSubCategory()
                {
                    SubCategory = action.SubCategory,
                    Message = message
                };

                category.ValidationErrorSubCategories.Add(subCategory);
            }
        }
    }
}
