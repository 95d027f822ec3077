using System;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.JsonEntities;

namespace BL.Maintenance.Timer.Jobs.PanelCommandManager
{
    public class CommandsExecutor : IFacadeCommandsExecutor
    {
        public string GetPanelPreferedSendingMethod(int panelAccount, out string operationIdentifier) => throw new NotImplementedException();
        public StatusResultWithCommandDetails GsmReceptionTestStart(int panelAccount, uint mainIdentifier, int numberOfSamples, string operationIdentifier, string sendingChannel) => throw new NotImplementedException();
        public StatusResultWithCommandDetails InstallationTestModeStart(int panelAccount, bool technicalVoiceAnnouncementsEnabled, int testModeTimeLimitMinutes, int technicalInformationEventsIntervalMinutes, int activityFilesIntervalMinutes, string operationIdentifier, string sendingChannel) => throw new NotImplementedException();
        public StatusResultWithCommandDetails InstallationTestModeEnd(int panelAccount, string operationIdentifier, string sendingChannel) => throw new NotImplementedException();
        public StatusResultWithCommandDetails ControlLockDeviceStatusCommand(int panelAccount, string operationIdentifier, string sendingChannel, int deviceId, int commandState) => throw new NotImplementedException();
        public StatusResultWithCommandDetails SendCommandText(int panelAccount, string operationIdentifier, string sendingChannel, string commandCode, string commandText) => throw new NotImplementedException();
        public StatusResultWithCommandDetails ActivitySensorTestStart(int panelAccount, uint mainIdentifier, int deviceId, int timeoutSeconds, string operationIdentifier, string sendingChannel) => throw new NotImplementedException();
        public StatusResultWithCommandDetails PanelTimeZoneSet(PanelTimeZoneData timeZone, string panelAccount, int panelTimeZoneChangeInterval, string operationIdentifier, string sendingChannel) => throw new NotImplementedException();
        public StatusResultWithCommandDetails DataSynchronisationCommand(string panelAccount, string operationIdentifier, string sendingChannel) => throw new NotImplementedException();
        public StatusResultWithCommandDetails SendOutOfHomeConfiguration(string panelAccount, int outOfHomeSeconds) => throw new NotImplementedException();
        public bool SetCommandResult(int panelId, string commandId, string originalMessage) => throw new NotImplementedException();
    }
}
