/*
 * Records commands sent to panels, and their results, in ServerCommands, taking both times from
 * the database clock in UTC.
 */
using WeR.Infrastructure.Interfaces.ServerCommands;

namespace WeR.DataAccess
{
    public class ServerCommandsDataAccess : IServerCommandsDataAccess
    {
        public string GetPanelSendingMethod(string account) =>
            SqlDataAccess.Scalar<string>("SELECT CommandSendingMethod FROM Panels WHERE AccountNumber = @Account", ("Account", account));

        /// <summary>
        /// The INSERT takes PanelId from the SELECT, so an unknown account inserts no row and
        /// RETURNING gives back no identifier.
        /// </summary>
        public long? AddCommand(string account, string operationIdentifier, string commandCode, string sendingMethod) => SqlDataAccess.Scalar<long?>(
            "INSERT INTO ServerCommands (PanelId, OperationIdentifier, CommandCode, SendingMethod, SentUtc) " +
            "SELECT PanelId, @OperationIdentifier, @CommandCode, @SendingMethod, now() AT TIME ZONE 'utc' FROM Panels WHERE AccountNumber = @Account RETURNING CommandIdentifier",
            ("OperationIdentifier", operationIdentifier), ("CommandCode", commandCode), ("SendingMethod", sendingMethod), ("Account", account));

        /// <summary>
        /// The identifier is matched in its text form. True means at least one row of that panel
        /// was updated.
        /// </summary>
        public bool SetCommandResult(int panelId, string commandIdentifier, string result) => SqlDataAccess.Execute(
            "UPDATE ServerCommands SET Result = @Result, ResultUtc = now() AT TIME ZONE 'utc' WHERE PanelId = @PanelId AND CommandIdentifier::text = @CommandIdentifier",
            ("Result", result), ("PanelId", panelId), ("CommandIdentifier", commandIdentifier)) > 0;
    }
}
