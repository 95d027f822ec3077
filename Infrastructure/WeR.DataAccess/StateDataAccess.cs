/*
 * Builds a panel's State from its PanelStateItems rows, sorting user rows into UsersState and all
 * others into DevicesState, each with its deletion time. GetDbTime reads the clock through
 * DateTimeProviderDataAccess.
 */
using System;
using WeR.DataAccess.TimeZone;
using WeR.Infrastructure.States;

namespace WeR.DataAccess
{
    public class StateDataAccess : IStatesDataManager
    {
        /// <summary>The system state the panel (given by its id, or by its account when the id is 0) keeps: its devices and users.</summary>
        public State GetSystemState(string account, int panelId, int stateVersion, int fromSequence, string deviceIdentifier)
        {
            var state = new State();
            // A nonzero panelId selects that panel. Only when it is 0 does the account match, and
            // a null account is sent as an empty string.
            foreach (var item in SqlDataAccess.Query(
                         "SELECT s.Kind, s.DeviceType, s.DeletedUtc FROM PanelStateItems s JOIN Panels p ON p.PanelId = s.PanelId " +
                         "WHERE p.PanelId = @PanelId OR (@PanelId = 0 AND p.AccountNumber = @Account)",
                         r => (Kind: r.Value<string>("Kind"), DeviceType: r.Value<int?>("DeviceType"), Deleted: r.Value<DateTime?>("DeletedUtc")),
                         ("PanelId", panelId), ("Account", account ?? string.Empty)))
            {
                // The Kind compare is exact and case-sensitive, so any other text, such as "user",
                // lands in DevicesState.
                if (item.Kind == "User")
                    state.UsersState.Add(new StateUser { DeletedTime = item.Deleted });
                else
                    state.DevicesState.Add(new StateDevice { DeviceType = item.DeviceType, DeletedTime = item.Deleted });
            }
            return state;
        }
        public DateTime GetDbTime() => new DateTimeProviderDataAccess().GetDbUtcTime();
    }
}
