/*
 * Sends panel commands and keeps a record of each. Every command method builds an anonymous
 * parameter object and calls Send, which asks the server-command store for a command identifier
 * and writes to the panel command channel only once it has one. Callers usually first take the
 * sending method and a fresh operation identifier from GetPanelPreferedSendingMethod;
 * SendOutOfHomeConfiguration gets both itself.
 */
using System;
using System.IO;
using PanelCommandChannel;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.ServerCommands;
using WeR.Infrastructure.JsonEntities;

namespace BL.Maintenance.Timer.Jobs.PanelCommandManager
{
    /// <summary>
    /// Sends commands to panels through the panel command channel (stubs/PanelCommandChannel; its outbox is the setting
    /// PanelCommandOutbox, by default adl-panel-commands.jsonl in the temp folder), by the sending method of the panel's row.
    /// Each command is recorded in ServerCommands under the identifier the panel answers with.
    /// </summary>
    public class CommandsExecutor : IFacadeCommandsExecutor
    {
        private readonly IServerCommandsDataAccess _serverCommandsDataAccess;

        public CommandsExecutor(IServerCommandsDataAccess serverCommandsDataAccess)
        {
            _serverCommandsDataAccess = serverCommandsDataAccess;
        }

        /// <summary>
        /// Makes a new 32-character hex operation identifier (Guid format N, no hyphens) and
        /// returns the store's sending method for the panel; if that is null, a later Send reports
        /// PanelNotFound.
        /// </summary>
        public string GetPanelPreferedSendingMethod(int panelAccount, out string operationIdentifier)
        {
            operationIdentifier = Guid.NewGuid().ToString("N");
            return _serverCommandsDataAccess.GetPanelSendingMethod(panelAccount.ToString());
        }

        /// <summary>
        /// The parameter object's property names come from the argument names, so renaming an
        /// argument changes the command payload.
        /// </summary>
        public StatusResultWithCommandDetails GsmReceptionTestStart(int panelAccount, uint mainIdentifier, int numberOfSamples, string operationIdentifier, string sendingChannel) =>
            Send(panelAccount.ToString(), operationIdentifier, sendingChannel, nameof(GsmReceptionTestStart), new { mainIdentifier, numberOfSamples });

        public StatusResultWithCommandDetails InstallationTestModeStart(int panelAccount, bool technicalVoiceAnnouncementsEnabled, int testModeTimeLimitMinutes, int technicalInformationEventsIntervalMinutes, int activityFilesIntervalMinutes, string operationIdentifier, string sendingChannel) =>
            Send(panelAccount.ToString(), operationIdentifier, sendingChannel, nameof(InstallationTestModeStart),
                new { technicalVoiceAnnouncementsEnabled, testModeTimeLimitMinutes, technicalInformationEventsIntervalMinutes, activityFilesIntervalMinutes });

        /// <summary>
        /// Sends an empty parameter object; the command code alone carries the meaning.
        /// </summary>
        public StatusResultWithCommandDetails InstallationTestModeEnd(int panelAccount, string operationIdentifier, string sendingChannel) =>
            Send(panelAccount.ToString(), operationIdentifier, sendingChannel, nameof(InstallationTestModeEnd), new { });

        public StatusResultWithCommandDetails ControlLockDeviceStatusCommand(int panelAccount, string operationIdentifier, string sendingChannel, int deviceId, int commandState) =>
            Send(panelAccount.ToString(), operationIdentifier, sendingChannel, nameof(ControlLockDeviceStatusCommand), new { deviceId, commandState });

        /// <summary>
        /// Unlike the others, this method lets the caller choose the command code, and the text
        /// travels as commandText.
        /// </summary>
        public StatusResultWithCommandDetails SendCommandText(int panelAccount, string operationIdentifier, string sendingChannel, string commandCode, string commandText) =>
            Send(panelAccount.ToString(), operationIdentifier, sendingChannel, commandCode, new { commandText });

        public StatusResultWithCommandDetails ActivitySensorTestStart(int panelAccount, uint mainIdentifier, int deviceId, int timeoutSeconds, string operationIdentifier, string sendingChannel) =>
            Send(panelAccount.ToString(), operationIdentifier, sendingChannel, nameof(ActivitySensorTestStart), new { mainIdentifier, deviceId, timeoutSeconds });

        /// <summary>
        /// Sends only the zone's Id and offset, under the command code ModifyPanelTimeZoneData
        /// rather than the method name.
        /// </summary>
        public StatusResultWithCommandDetails PanelTimeZoneSet(PanelTimeZoneData timeZone, string panelAccount, int panelTimeZoneChangeInterval, string operationIdentifier, string sendingChannel) =>
            Send(panelAccount, operationIdentifier, sendingChannel, "ModifyPanelTimeZoneData", new { timeZoneId = timeZone.Id, timeZoneOffSet = timeZone.TimeZoneOffSet });

        public StatusResultWithCommandDetails DataSynchronisationCommand(string panelAccount, string operationIdentifier, string sendingChannel) =>
            Send(panelAccount, operationIdentifier, sendingChannel, "DataSynchronisation", new { });

        /// <summary>
        /// Fetches its own sending method and a new operation identifier, so no prior
        /// GetPanelPreferedSendingMethod call is needed.
        /// </summary>
        public StatusResultWithCommandDetails SendOutOfHomeConfiguration(string panelAccount, int outOfHomeSeconds) =>
            Send(panelAccount, Guid.NewGuid().ToString("N"), _serverCommandsDataAccess.GetPanelSendingMethod(panelAccount), nameof(SendOutOfHomeConfiguration), new { outOfHomeSeconds });

        /// <summary>
        /// Hands the panel's answer to the store, which matches it by panel id and command
        /// identifier.
        /// </summary>
        public bool SetCommandResult(int panelId, string commandId, string originalMessage) =>
            _serverCommandsDataAccess.SetCommandResult(panelId, commandId, originalMessage);

        /// <summary>
        /// Records first, then sends, so a command reaches the outbox only after the store has
        /// given it an identifier; if the write then throws ArgumentException, the record stays in
        /// place.
        /// </summary>
        private StatusResultWithCommandDetails Send(string panelAccount, string operationIdentifier, string sendingMethod, string commandCode, object parameters)
        {
            // A null sending method skips the store entirely; either that or a null identifier
            // from AddCommand ends in PanelNotFound.
            var commandIdentifier = sendingMethod == null ? null : _serverCommandsDataAccess.AddCommand(panelAccount, operationIdentifier, commandCode, sendingMethod);
            if (commandIdentifier == null)
            {
                return new StatusResultWithCommandDetails { Response = ResponseCode.PanelNotFound, ResponseDescription = $"No panel of account {panelAccount}" };
            }

            try
            {
                var outbox = Config.GetSettingByKey("PanelCommandOutbox", Path.Combine(Path.GetTempPath(), "adl-panel-commands.jsonl"));
                new PanelCommandChannelClient(outbox).Send(sendingMethod, panelAccount, commandIdentifier.Value, commandCode, parameters);
            }
            catch (ArgumentException ex)
            {
                // Only ArgumentException becomes GenericError with its message; other exceptions
                // propagate to the caller.
                return new StatusResultWithCommandDetails { Response = ResponseCode.GenericError, ResponseDescription = ex.Message };
            }
            // The description embeds the identifier and method; for example, identifier 42 and
            // method M give "Command 42 sent by M".
            return new StatusResultWithCommandDetails { Response = ResponseCode.Success, ResponseDescription = $"Command {commandIdentifier} sent by {sendingMethod}" };
        }
    }
}
