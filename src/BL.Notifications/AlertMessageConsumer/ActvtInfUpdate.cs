/*
 * Holds a mutable record of a CpId string, an iAlrtId integer and an UpdatedAt timestamp.
 */
using System;

namespace BL.Notifications.AlertMessageConsumer;
internal class ActvtInfUpdate
{
    /// <summary>
    /// Reads and writes the private cpId field directly, with no validation or null check.
    /// </summary>
    public string CpId
    {
        get => cpId;
        set => cpId = value;
    }

    public DateTime UpdatedAt;

    public int iAlrtId;
    private string cpId;
}
