/*
 * Manages a panel's service package: it reads the current package, lists the available ones, sets
 * a new one and queries package history, passing storage work to a panels data manager taken from
 * the IoC container. Moving to a package with a lower Order than the current one first runs a
 * validator, and a non-empty message from it becomes a ServicePackageValidationException. Most
 * data-manager calls are wrapped so that failures are logged and then rethrown. The history
 * queries fill in a default date window when no filter is given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.ServicePackages;

namespace BL.Devices
{
    public class ServicePackagesHandler : IServicePackagesHandler
    {
        /// <summary>
        /// Log entries are tagged with the Devices logical unit.
        /// </summary>
        private readonly Logger _logger = new Logger(typeof(ServicePackagesHandler), WeRLogicalUnit.Devices);
        private IPanelsDataManager _panelsDataManager;
        /// <summary>
        /// Resolved from the container on first use and then cached, so the container only needs
        /// the registration by the time of the first call.
        /// </summary>
        private IPanelsDataManager PanelsDataManager
        {
            get
            {
                if (_panelsDataManager == null)
                {
                    _panelsDataManager = IocManager.Instance.Resolve<IPanelsDataManager>();
                }
                return _panelsDataManager;
            }
        }
        private IServicePackagesValidator _servicePackagesValidator;
        /// <summary>
        /// Built by the factory on first use and reused after that.
        /// </summary>
        private IServicePackagesValidator ServicePackagesValidator
        {
            get
            {
                if (_servicePackagesValidator == null)
                {
                    _servicePackagesValidator = ServicePackagesValidatorFactory.GetServicePackagesValidator();
                }
                return _servicePackagesValidator;
            }
        }

        public bool SetServicePackage(int panelId, int packageId)
        {
            _logger.DebugMethodEntrance("SetServicePackage", panelId, packageId);
            // Read before the change so that the two packages' Order values can be compared; a
            // null result skips validation.
            var currentServicePackage = PanelsDataManager.GetAccountPlan(panelId);
            {
                var servicePackage = PanelsDataManager.GetAccountPlanById(panelId, packageId);
                // Validation runs only on a move to a lower Order. For example, with a current
                // Order of 3, a new package with Order 1 is validated, while one with Order 3 or 5
                // is set directly.
                if (currentServicePackage != null && servicePackage.Order < currentServicePackage.Order)
                {
                    var validationError = ServicePackagesValidator.Validate(panelId, packageId);
                    // A null or empty message means the change passed validation.
                    if (!String.IsNullOrEmpty(validationError))
                    {
                        var ex = new ServicePackageValidationException(validationError);
                        _logger.Error(ex, "SetServicePackage", panelId, packageId);
                        // Thrown before the try block is reached, so on this path no exit debug
                        // entry is written.
                        throw ex;
                    }
                }
                try
                {
                    PanelsDataManager.SetAccountPlan(panelId, packageId);
                }
                catch(Exception ex)
                {
                    _logger.Error(ex, "SetServicePackage", panelId, packageId);
                    throw;
                }
                finally
                {
                    // Runs whether or not the write succeeded, so entry and exit logs stay paired
                    // once validation has passed.
                    _logger.DebugMethodExit("SetServicePackage", panelId, packageId);
                }
            }
            // Always true when reached; failures reach the caller only as exceptions.
            return true;
        }

        public PanelServicePackage GetServicePackage(int panelId)
        {
            try
            {
                _logger.DebugMethodEntrance("GetServicePackage", panelId);
                return PanelsDataManager.GetAccountPlan(panelId);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "GetServicePackage", panelId);
                throw;
            }
            finally
            {
                _logger.DebugMethodExit("GetServicePackage", panelId);
            }
        }

        public List<PanelServicePackageBase> GetAvailableServicePackages(int panelId)
        {
            try
            {
                _logger.DebugMethodEntrance("GetAvailableServicePackages", panelId);
                return PanelsDataManager.GetAvailableAccountPlans(panelId);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "GetAvailableServicePackages", panelId);
                throw;
            }
            finally
            {
                _logger.DebugMethodExit("GetAvailableServicePackages", panelId);
            }
        }

        public DataTable GetServicePackageHistoryDays(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters)
        {
            try
            {
                _logger.DebugMethodEntrance("GetServicePackageHistoryDays", panelGroupId, filterParameters);
                // The filter is normalized first, so a null filter from the caller becomes the
                // default previous-month window.
                return PanelsDataManager.GetAccountPlansHistoryDays(panelGroupId, BuildServicePackageHistoryFilterParameters(filterParameters));
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "GetServicePackageHistoryDays", panelGroupId, filterParameters);
                throw;
            }
            finally
            {
                _logger.DebugMethodExit("GetServicePackageHistoryDays", panelGroupId, filterParameters);
            }
        }

        public DataTable GetServicePackageHistoryDates(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters)
        {
            try
            {
                _logger.DebugMethodEntrance("GetServicePackageHistoryDates", panelGroupId, filterParameters);
                // Uses the same default window as the days query, so both views cover the same
                // period when no filter is given.
                return PanelsDataManager.GetAccountPlansHistoryDates(panelGroupId, BuildServicePackageHistoryFilterParameters(filterParameters));
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "GetServicePackageHistoryDates", panelGroupId, filterParameters);
                throw;
            }
            finally
            {
                _logger.DebugMethodExit("GetServicePackageHistoryDates", panelGroupId, filterParameters);
            }
        }

        /// <summary>
        /// A non-null filter is returned unchanged, even if its dates are unset. For a null filter,
        /// FromDate is the first day of the previous month and ToDate is the first day of the
        /// current month. In January, AddMonths(-1) moves back into December of the previous year.
        /// </summary>
        private ServicePackageHistoryFilterParameters BuildServicePackageHistoryFilterParameters(ServicePackageHistoryFilterParameters servicePackageHistoryFilterParameters)
        {
            // DateTime.Today is the local date with its time set to midnight.
            var today = DateTime.Today;
            var previousMonth = today.AddMonths(-1);
            if(servicePackageHistoryFilterParameters == null)
            {
                servicePackageHistoryFilterParameters = new ServicePackageHistoryFilterParameters
                {
                    FromDate = new DateTime(previousMonth.Year,previousMonth.Month,1),
                    ToDate = new DateTime(today.Year, today.Month, 1)
                };
            }
            return servicePackageHistoryFilterParameters;
        }
    }
}
