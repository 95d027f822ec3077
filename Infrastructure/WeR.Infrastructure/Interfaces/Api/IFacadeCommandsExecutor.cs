/*
 * Issues commands to panels (test modes, lock control, text commands, time zone, data sync and
 * out-of-home timer) and records the panels' answers. Each command returns a
 * StatusResultWithCommandDetails. All commands but SendOutOfHomeConfiguration take an operation
 * identifier and a sending channel, which GetPanelPreferedSendingMethod supplies for the panel.
 */
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.JsonEntities;

namespace WeR.Infrastructure.Interfaces.Api
{
    /// <summary>
    /// Sends commands to panels.
    /// </summary>
    public interface IFacadeCommandsExecutor
    {
        /// <summary>
        /// The channel commands reach the panel through, and a new operation identifier for the command.
        /// </summary>
        string GetPanelPreferedSendingMethod(int panelAccount, out string operationIdentifier);

        StatusResultWithCommandDetails GsmReceptionTestStart(int panelAccount, uint mainIdentifier, int numberOfSamples, string operationIdentifier, string sendingChannel);
        StatusResultWithCommandDetails InstallationTestModeStart(int panelAccount, bool technicalVoiceAnnouncementsEnabled, int testModeTimeLimitMinutes, int technicalInformationEventsIntervalMinutes, int activityFilesIntervalMinutes, string operationIdentifier, string sendingChannel);
        StatusResultWithCommandDetails InstallationTestModeEnd(int panelAccount, string operationIdentifier, string sendingChannel);
        StatusResultWithCommandDetails ControlLockDeviceStatusCommand(int panelAccount, string operationIdentifier, string sendingChannel, int deviceId, int commandState);
        StatusResultWithCommandDetails SendCommandText(int panelAccount, string operationIdentifier, string sendingChannel, string commandCode, string commandText);
        StatusResultWithCommandDetails ActivitySensorTestStart(int panelAccount, uint mainIdentifier, int deviceId, int timeoutSeconds, string operationIdentifier, string sendingChannel);
        /// <summary>
        /// This takes the panel account as a string, as DataSynchronisationCommand and
        /// SendOutOfHomeConfiguration do; the other commands take it as an int.
        /// </summary>
        StatusResultWithCommandDetails PanelTimeZoneSet(PanelTimeZoneData timeZone, string panelAccount, int panelTimeZoneChangeInterval, string operationIdentifier, string sendingChannel);
        StatusResultWithCommandDetails DataSynchronisationCommand(string panelAccount, string operationIdentifier, string sendingChannel);
        /// <summary>
        /// The timer is given in seconds here, while the out-of-home events carry minutes: 30
        /// minutes must be passed as 1800.
        /// </summary>
        StatusResultWithCommandDetails SendOutOfHomeConfiguration(string panelAccount, int outOfHomeSeconds);

        /// <summary>
        /// Records a panel's answer to a command; false when it could not be recorded.
        /// </summary>
        bool SetCommandResult(int panelId, string commandId, string originalMessage);
    }
}
