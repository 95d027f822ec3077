/*
 * Tracks the progress of a panel batch job across incoming parsed alert messages and updates the
 * job's result when the batch finishes. Each message carrying a positive batch identifier is
 * matched to its batch file data, and the batch's stored state is loaded or created. The message
 * is added to that state as an item, and the state is checked against the batch's completion
 * conditions. For RSU and configuration-file batches, a completed result is passed to the batch
 * file manager, and the updated state is saved back through the accounts data access.
 */
using WeR.Infrastructure.Infrastructure.Logging;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.Helpers;
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Parsing.Extensions
{
    /// <summary>
    /// How To Use:
    /// When SetJobResult is called, get the state from the accountdataaccess, if none then create a new one based on the batchdata type.
    /// Based on the incoming message, add an item to the state object. Then check if the state object conditions are met on the batchdata and if so update the status of the overall JobResult. 
    ///  
    /// </summary>
    public class ParsedMessageWithBatchIdentifierHandler : IParsedMessageHandlerExtension
    {
        /// <summary>
        /// Category key for every batch state record. Together with the account and the batch's
        /// BatchId string, it makes the lookup and the later save address the same record.
        /// </summary>
        private const string SystemType = "BatchState";
        private readonly IAccountsDataAccess _accountsDataAccess;
        private readonly IBatchFileManager _batchFileManager;
        private readonly IDateTimeProvider _dateTimeProvider;

        public ParsedMessageWithBatchIdentifierHandler(IAccountsDataAccess accountsDataAccess, IBatchFileManager batchFileManager, IDateTimeProvider dateTimeProvider)
        {
            _accountsDataAccess = accountsDataAccess;
            _batchFileManager = batchFileManager;
            _dateTimeProvider = dateTimeProvider;
        }

        [LogException("Handling Batch Identification")]
        public void HandleParsedMessage(IAlertMsg message)
        {
            var spevent = message.SpecificEvent;
            // Only batch-identified events with a positive identifier are processed. A zero or
            // negative identifier, or any other event type, returns without reading or writing
            // state.
            if (spevent is IEHCP_Event_BatchIdentifier evt && evt.BatchIdentifier > 0)
            {
                var panelId = message.PanelId;
                var panelAccount = message.panelAccount;
                var batchIdentifier = evt.BatchIdentifier;
                //Get status data from the state Manager with the BatchIdentifier.
                var batchData = _batchFileManager.GetBatchFileDataByBatchDbIdentifier(batchIdentifier);
                // An identifier that matches no batch file ends handling here, so no state is
                // created for unknown batches.
                if (batchData != null)
                {
                    var stateData = new BatchFileStateData();
                    //The BatchId is used to search for the state.
                    var batchId = batchData.BatchId.ToString();
                    var state = _accountsDataAccess.GetAccountState(message.panelAccount, SystemType, batchId);

                    // When stored state has a non-blank value, it is rebuilt from its
                    // AdditionalData so items from earlier messages accumulate. Otherwise a fresh
                    // state starts with the batch's command type.
                    if (state != null && !string.IsNullOrWhiteSpace(state.StateValue))
                    {
                        stateData = BatchFileStateData.LoadFromDbString(state.AdditionalData);
                    }
                    else
                    {
                        stateData.BatchType = batchData.PanelBatchFileCommandType;
                    }

                    //Add the item to the state data.
                    var stateItem = BatchFileStateDataItemFactory.Factory(spevent, message.AlertRawId, message.PanelUtcTime);
                    // The factory can return null. In that case nothing is evaluated or saved for
                    // this message.
                    if (stateItem != null)
                    {
                        stateData.AddItem(stateItem);
                        //Check if the conditions have been met for the batch job to change state.
                        var result = stateData.IsBatchStateChangeConditionMet(batchData,panelId,panelAccount);
                        // handled stays false for command types other than RSU and
                        // ConfigurationFile. The item added above is then never persisted and is
                        // lost when this call returns.
                        var handled = false;
                        switch (batchData.PanelBatchFileCommandType)
                        {
                            case PanelBatchFileCommandTypeEnum.RSU:
                                HandleResultsPanelCommandManagerStateHandleResultItemRsu(result, batchData, panelId, panelAccount);
                                handled = true;
                                break;
                            case PanelBatchFileCommandTypeEnum.ConfigurationFile:
                                HandleResultsPanelCommandManagerStateHandleResultItemConfigurationFile(result, batchData, panelId, panelAccount);
                                handled = true;
                                break;
                        }

                        // State is saved for every handled message, whatever the match status, so
                        // items keep accumulating until the conditions are met. The save comes
                        // after the result handlers, so an exception thrown there also skips the
                        // save.
                        if (handled)
                        {
                            //Save the state_Event back to the accountDataAccess
                            var now = _dateTimeProvider.Get(DateTimeProviderTypeEnum.Now).Value;
                            _accountsDataAccess.SaveAccountState(message.panelAccount, SystemType, batchId,
                                batchData.PanelBatchFileCommandType.ToDbString(), stateData.ToDbString(),
                                now);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a configuration-file batch result into a job result. Only Complete and
        /// CompleteWithErrors reach the batch file manager; any other status leaves the job
        /// untouched.
        /// </summary>
        private void HandleResultsPanelCommandManagerStateHandleResultItemConfigurationFile(
           BatchFileStateDataConditionMatchResult result, IBasePanelBatchFileData batchData, int panelId,
           string account)
        {
            switch (result.Status)
            {
                case BatchFileStateDataConditionMatchResultTypesEnum.Complete:
                case BatchFileStateDataConditionMatchResultTypesEnum.CompleteWithErrors:
                    // The item needs its panel, account and match result filled in before it is
                    // added to the result container handed to SetCommandManagerJobResults.
                    var configurationFile = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IPanelCommandManagerStateHandleResultItemConfigurationFile>();
                    configurationFile.PanelId = panelId;
                    configurationFile.AccountNumber = account;
                    configurationFile.ResultFromStateConditionMatchResult(result);
                    var commandManagerHandling = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IPanelCommandManagerStateHandleResult>();
                    commandManagerHandling.Add(configurationFile);
                    _batchFileManager.SetCommandManagerJobResults(batchData, commandManagerHandling);
                    break;
            }
        }

        /// <summary>
        /// RSU counterpart of the configuration-file handler, using the same rule: only Complete
        /// and CompleteWithErrors produce a job result.
        /// </summary>
        private void HandleResultsPanelCommandManagerStateHandleResultItemRsu(
            BatchFileStateDataConditionMatchResult result, IBasePanelBatchFileData batchData, int panelId,
            string account)
        {
            switch (result.Status)
            {
                case BatchFileStateDataConditionMatchResultTypesEnum.Complete:
                case BatchFileStateDataConditionMatchResultTypesEnum.CompleteWithErrors:
                    // Resolved from the IoC container and filled with panel, account and match
                    // result before being wrapped in a result container for the batch file
                    // manager.
                    var rsu = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IPanelCommandManagerStateHandleResultItemRsu>();
                    rsu.PanelId = panelId;
                    rsu.AccountNumber = account;
                    rsu.ResultFromStateConditionMatchResult(result);
                    var commandManagerHandling = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IPanelCommandManagerStateHandleResult>();
                    commandManagerHandling.Add(rsu);
                    _batchFileManager.SetCommandManagerJobResults(batchData, commandManagerHandling);
                    break;
            }
        }
    }
}
