using System;

namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The communication modules of a panel; a set of them is their flags combined.
    /// </summary>
    [Flags]
    public enum PanelCommunicationModuleTypes
    {
        NoCommunications = 0,
        GSM = 1,
        LTE = 2,
        ESLCommunication = 4,
        FireNetCommunication = 8,
        TandAMCommunication = 16
    }
}
