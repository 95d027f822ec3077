/*
 * An EHCP_EVENT_MESSAGE that also carries a list of link strings; Links stays null until it is
 * set.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Parsing.ServerEvents
{
    public class EHCP_EVENT_ALARM_PHOTO_IN_SERVER : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_EVENT_ALARM_PHOTO_IN_SERVER
    {
        public List<string> Links { get; set; }
    }
}
