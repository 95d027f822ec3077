/*
 * Handles a raw panel information message: parses it into a record collection, saves the records,
 * and then may set alert threshold rules for the panel. Control goes from parse to save, to an
 * owner check, to a service package lookup, and then to either default generation or a rule reset.
 * A panel reporting for the first time gets default thresholds. Otherwise the rules are reset only
 * when the reported device set has changed.
 */
using PostSharp.Aspects;
using PostSharp.Extensibility;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.ExtraAspects;
using WeR.Infrastructure.ExtraAspects.InterfaceImplementation;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Users;
using LORRITOR.Zeus.Core.Model.Enums;

namespace BL.Parsing.PanelInformation
{
    [InjectIfAspectRegistred(AspectTypes.Queue)]
    public class PanelInformationRecordsHandler
           : IPanelInformationRecordsHandler
    {
        readonly IPanelDefaultAlertThresholdExecuter _panelDefaultAlertThresholdExecuter;
        readonly IPanelInformationRecordsParserFactory _panelInformationRecordsParserFactory;
        readonly IDevicesDataManagerAdl _devicesDataManager;
        readonly IPanelsDataManagerAdl _panelsDataManagerAdl;
        readonly IUsersHandler _usersHandler;

        public PanelInformationRecordsHandler(IPanelInformationRecordsParserFactory panelInformationRecordsParserFactory,
            IDevicesDataManagerAdl devicesDataManager, IPanelDefaultAlertThresholdExecuter panelDefaultAlertThresholdExecuter,
            IPanelsDataManagerAdl panelsDataManagerAdl, IUsersHandler usersHandler)
        {
            _panelInformationRecordsParserFactory = panelInformationRecordsParserFactory;
            _devicesDataManager = devicesDataManager;
            _panelDefaultAlertThresholdExecuter = panelDefaultAlertThresholdExecuter;
            _panelsDataManagerAdl = panelsDataManagerAdl;
            _usersHandler = usersHandler;
        }

        public void HandleMessage<TRawData>(TRawData rawData) where TRawData : PanelInformationRecordsRawDataBase
        {
            // A null parse result ends handling with nothing saved and no rules touched.
            var collection = _panelInformationRecordsParserFactory.Parse(rawData);
            if (collection != null)
            {
                // Saving comes before the owner check, so records are stored even for an account
                // with no owner, and only the rule work is skipped for it.
                _devicesDataManager.SavePanelInformationRecords(collection);

                // Only users with the OWNER role are requested, and one such user is enough to go
                // on.
                if (!_usersHandler.GetUsersForAccount(collection.Account,
                    rolesToReturn: new List<AdlUserRolesEnum> { AdlUserRolesEnum.OWNER }).Any())
                {
                    return;
                }

                // The service package is fetched once and passed to whichever rule path runs.
                var servicePackage = _panelsDataManagerAdl.GetPanelServicePackage(collection.PanelId);

                if (collection.IsFirstTime)
                {
                    _panelDefaultAlertThresholdExecuter.GenerateDefaults(collection.PanelId, servicePackage);
                }
                else
                {
                    // Either list being non-empty triggers a reset. For example, one device to
                    // delete and no new identifiers still resets, while both lists empty leave the
                    // existing rules unchanged.
                    if (collection.Items.ToDelete.Any() || collection.Items.NewDeviceIdentifiers.Any())
                    {
                        _panelDefaultAlertThresholdExecuter.ResetRules(collection.PanelId, servicePackage);
                    }
                }
            }
        }
    }
}
