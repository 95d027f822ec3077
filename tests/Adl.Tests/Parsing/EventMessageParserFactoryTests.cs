/*
 * Resolves the event-message parser factory from a freshly built container and checks the alert it
 * returns for a code, a qualifier and JSON data. Parse wraps the inputs in an
 * EventMessageParserInputDto for a VPD device and turns the data into a JObject only when some is
 * given. The tests read the type and fields of SpecificEvent, and expect a null alert for a code
 * with no parser.
 */
using System;
using Adl.Tests.Infrastructure;
using Newtonsoft.Json.Linq;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using Xunit;

namespace Adl.Tests.Parsing
{
    /// <summary>
    /// The event-message parsers of the container the start builds: the parser is picked by the event code, and for
    /// TDU and TCF by open (A) or restore; the event reads its own data.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class EventMessageParserFactoryTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the container is rebuilt before every
        /// one; the collection stops these tests from running alongside others that use
        /// IocManager.Instance.
        /// </summary>
        public EventMessageParserFactoryTests() => Container.Build();

        private static IAlertMsg Parse(string code, string additionalData, string data = null) =>
            IocManager.Instance.Resolve<IEventMessageParserFactory>().Parse(new EventMessageParserInputDto
            {
                EventTypeCode = code, EventTypeAdditionalData = additionalData, DeviceType = DEVICE_TYPE.VPD, Data = data == null ? null : JObject.Parse(data)
            });

        /// <summary>
        /// The cases mix upper and lower case in both the code and the qualifier (it3, a), so the
        /// chosen parser does not depend on case.
        /// </summary>
        [Theory]
        [InlineData("AAI", "", typeof(IEHCP_EVENT_Accelerometer_Activity_Information))]
        [InlineData("it3", "", typeof(IEHCP_DEVICES_STATUS_INFO_IT3))]
        [InlineData("CLS", "", typeof(IEHCP_CHANGE_LOCK_STATUS_INFORMATION))]
        [InlineData("AFD", "", typeof(IEHCP_EVENT_FALL_DETECTED))]
        [InlineData("TDU", "A", typeof(IEHCP_EVENT_DESTINATION_UNREACHABLE_OPEN))]
        [InlineData("TDU", "R", typeof(IEHCP_EVENT_DESTINATION_UNREACHABLE_RESTORE))]
        [InlineData("TCF", "a", typeof(IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT))]
        [InlineData("TCF", "R", typeof(IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE))]
        public void The_parser_is_chosen_by_the_event_code_and_open_or_restore(string code, string additionalData, Type expected)
        {
            var alert = Parse(code, additionalData, "{\"deviceNumber\": 7}");

            Assert.IsAssignableFrom(expected, alert.SpecificEvent);
            // deviceNumber comes from the JSON data while DeviceType comes from the input DTO, so
            // the pair checks both sources.
            Assert.Equal((7, DEVICE_TYPE.VPD), (alert.SpecificEvent.deviceNumber, alert.DeviceType));
        }

        [Fact]
        public void An_event_reads_the_fields_of_its_kind_and_knows_its_event()
        {
            var fault = (IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT)Parse("TCF", "A", "{\"Channel\": \"LTE\", \"Reason\": \"no signal\"}").SpecificEvent;

            // The Channel text LTE is read into the PanelCommunicationModuleTypes enum and Reason
            // is kept as given.
            Assert.Equal((EHCP_EVENT.COMMUNICATION_CHANNEL_FAULT, PanelCommunicationModuleTypes.LTE, "no signal"), (fault.ehcpEvent, fault.Channel, fault.Reason));
            Assert.Equal(EHCP_EVENT.FALL_DETECTED, Parse("AFD", "", "{\"RssiLevel\": 40}").SpecificEvent.ehcpEvent);
        }

        [Fact]
        public void An_event_code_no_parser_knows_gives_no_alert()
        {
            // An unknown code yields null rather than an exception.
            Assert.Null(Parse("XYZ", "A"));
        }
    }
}
