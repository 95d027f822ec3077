/*
 * Reads a panel's system state for an account, a state version, a starting sequence and a device
 * identifier, and gives the database's current time.
 */
using System;

namespace WeR.Infrastructure.States
{
    /// <summary>
    /// Panels' system states.
    /// </summary>
    public interface IStatesDataManager
    {
        State GetSystemState(string account, int panelId, int stateVersion, int fromSequence, string deviceIdentifier);
        DateTime GetDbTime();
    }
}
