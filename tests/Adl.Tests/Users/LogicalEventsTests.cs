using System;
using System.Collections.Generic;
using System.Linq;
using BL.Users.User;
using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using Xunit;
using static Adl.Tests.Reports.DayStoryReportTests;

namespace Adl.Tests.Users
{
    public class LogicalEventsTests
    {
        private static IAlertMsg AlertOf(EHCP_EVENT ehcpEvent)
        {
            var specificEvent = Fake<IEHCP_EVENT_MESSAGE>.Create(new Dictionary<string, Func<object>> { ["get_ehcpEvent"] = () => ehcpEvent });
            return Fake<IAlertMsg>.Create(new Dictionary<string, Func<object>> { ["get_SpecificEvent"] = () => specificEvent });
        }

        [Fact]
        public void An_event_maps_to_the_logical_event_of_its_group()
        {
            var logicalEvents = new LogicalEvents();

            Assert.Equal(new[] { 1 }, logicalEvents.GetCpUsrTblLogicalEvent(AlertOf(EHCP_EVENT.ADL_GP_APPOINTMENT_DNA)));
            Assert.Equal(new[] { 7 }, logicalEvents.GetCpUsrTblLogicalEvent(AlertOf(EHCP_EVENT.GP_MEDICATION_AVAILABLE)));
            Assert.Equal(new[] { 14 }, logicalEvents.GetCpUsrTblLogicalEvent(AlertOf(EHCP_EVENT.ADL_BOOK_TEST)));
            Assert.Equal(AlertTypes.PrescriptionReadyForCollection, logicalEvents.NumericConvertToAlertTypesList[7]);
        }

        [Fact]
        public void No_alert_or_an_unmapped_event_falls_to_logical_event_13()
        {
            var logicalEvents = new LogicalEvents();

            Assert.Equal(new[] { 13 }, logicalEvents.GetCpUsrTblLogicalEvent(null));
            Assert.Equal(new[] { 13 }, logicalEvents.GetCpUsrTblLogicalEvent(AlertOf(EHCP_EVENT.RULES_ALERT)));
        }

        [Fact]
        public void Every_mapped_logical_event_but_the_kiosk_test_booking_has_its_alert_type()
        {
            var keys = new LogicalEvents().NumericConvertToAlertTypesList.Keys.OrderBy(o => o);

            Assert.Equal(Enumerable.Range(1, 13), keys);
        }
    }
}
