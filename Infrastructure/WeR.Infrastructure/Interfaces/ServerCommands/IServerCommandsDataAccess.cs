namespace WeR.Infrastructure.Interfaces.ServerCommands
{
    /// <summary>
    /// The commands sent to panels and the panels' answers.
    /// </summary>
    public interface IServerCommandsDataAccess
    {
        /// <summary>How commands reach the panel of the account; null when the account has no panel.</summary>
        string GetPanelSendingMethod(string account);

        /// <summary>Records a command to the panel of the account; the identifier the panel is to answer with, null when the account has no panel.</summary>
        long? AddCommand(string account, string operationIdentifier, string commandCode, string sendingMethod);

        /// <summary>Records the panel's answer to its command; false when the panel has no such command.</summary>
        bool SetCommandResult(int panelId, string commandIdentifier, string result);
    }
}
