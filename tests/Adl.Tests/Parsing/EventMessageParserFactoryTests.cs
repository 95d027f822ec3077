using System;
using System.Collections.Generic;
using BL.Parsing;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using Xunit;

namespace Adl.Tests.Parsing
{
    [Collection("IocManager.Instance")]
    public class EventMessageParserFactoryTests
    {
        private abstract class GivenEvent : IEHCP_EVENT_MESSAGE
        {
            public int deviceNumber { get; set; }
            public string DeviceIdentifier { get; set; }
            public EHCP_EVENT ehcpEvent { get; set; }
            public List<KeyValuePair<AlertAttributeTypeEnum, string>> AdditionalAttributes { get; set; }
            public EventMessageParserInputDto ReadFrom { get; private set; }
            public void FromMessage(EventMessageParserInputDto input) => ReadFrom = input;
        }

        private class Accelerometer : GivenEvent, IEHCP_EVENT_Accelerometer_Activity_Information { }
        private class DevicesStatus : GivenEvent, IEHCP_DEVICES_STATUS_INFO_IT3 { }
        private class LockStatus : GivenEvent, IEHCP_CHANGE_LOCK_STATUS_INFORMATION { }
        private class Fall : GivenEvent, IEHCP_EVENT_FALL_DETECTED { public int RssiLevel { get; set; } }
        private class UnreachableOpen : GivenEvent, IEHCP_EVENT_DESTINATION_UNREACHABLE_OPEN { }
        private class UnreachableRestore : GivenEvent, IEHCP_EVENT_DESTINATION_UNREACHABLE_RESTORE { }
        private class ChannelFault : GivenEvent, IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT { public PanelCommunicationModuleTypes Channel { get; set; } public string Reason { get; set; } public int TimeSinceFailure { get; set; } }
        private class ChannelRestore : GivenEvent, IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE { public PanelCommunicationModuleTypes Channel { get; set; } public string Reason { get; set; } public int TimeSinceFailure { get; set; } }

        public EventMessageParserFactoryTests()
        {
            var ioc = IocManager.Instance;
            ioc.RegisterType<IAlertMsg, AlertMsg>();
            ioc.RegisterType<IEventMessageParser, EventMessageParserAccelerometerActivityInformation>(nameof(EventMessageParserAccelerometerActivityInformation));
            ioc.RegisterType<IEventMessageParser, EventMessageParserIt3>(nameof(EventMessageParserIt3));
            ioc.RegisterType<IEventMessageParser, EventMessageParserChangeLockStatusInformation>(nameof(EventMessageParserChangeLockStatusInformation));
            ioc.RegisterType<IEventMessageParser, EventMessageParserFallDetected>(nameof(EventMessageParserFallDetected));
            ioc.RegisterType<IEventMessageParser, EventMessageParserDestinationUnreachable>(nameof(EventMessageParserDestinationUnreachable));
            ioc.RegisterType<IEventMessageParser, EventMessageParserCommunicationChannelFault>(nameof(EventMessageParserCommunicationChannelFault));
            ioc.RegisterType<IEHCP_EVENT_Accelerometer_Activity_Information, Accelerometer>();
            ioc.RegisterType<IEHCP_DEVICES_STATUS_INFO_IT3, DevicesStatus>();
            ioc.RegisterType<IEHCP_CHANGE_LOCK_STATUS_INFORMATION, LockStatus>();
            ioc.RegisterType<IEHCP_EVENT_FALL_DETECTED, Fall>();
            ioc.RegisterType<IEHCP_EVENT_DESTINATION_UNREACHABLE_OPEN, UnreachableOpen>();
            ioc.RegisterType<IEHCP_EVENT_DESTINATION_UNREACHABLE_RESTORE, UnreachableRestore>();
            ioc.RegisterType<IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT, ChannelFault>();
            ioc.RegisterType<IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE, ChannelRestore>();
        }

        [Theory]
        [InlineData("AAI", "", typeof(Accelerometer))]
        [InlineData("it3", "", typeof(DevicesStatus))]
        [InlineData("CLS", "", typeof(LockStatus))]
        [InlineData("AFD", "", typeof(Fall))]
        [InlineData("TDU", "A", typeof(UnreachableOpen))]
        [InlineData("TDU", "R", typeof(UnreachableRestore))]
        [InlineData("TCF", "a", typeof(ChannelFault))]
        [InlineData("TCF", "R", typeof(ChannelRestore))]
        public void The_parser_is_chosen_by_the_event_code_and_open_or_restore(string code, string additionalData, Type expected)
        {
            var input = new EventMessageParserInputDto { EventTypeCode = code, EventTypeAdditionalData = additionalData, DeviceType = DEVICE_TYPE.VPD };

            var alert = new EventMessageParserFactory().Parse(input);

            Assert.IsType(expected, alert.SpecificEvent);
            Assert.Same(input, ((GivenEvent)alert.SpecificEvent).ReadFrom);
            Assert.Equal(DEVICE_TYPE.VPD, alert.DeviceType);
        }

        [Fact]
        public void An_event_code_no_parser_knows_gives_no_alert()
        {
            Assert.Null(new EventMessageParserFactory().Parse(new EventMessageParserInputDto { EventTypeCode = "XYZ", EventTypeAdditionalData = "A" }));
        }
    }
}
