using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BL.Devices.ADL;
using BL.Parsing.PanelInformation;
using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.ConfigurationFileCreation;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Notifies;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.States;
using Xunit;

namespace Adl.Tests.Parsing
{
    [Collection("IocManager.Instance")]
    public class PanelInformationRecordsParserTests
    {
        private class CorePanelInformation : ICorePanelInformation
        {
            public string Account { get; set; }
            public PanelServicePackages PanelServicePackage { get; set; }
            public PanelDeviceTypes DeviceType { get; set; }
        }

        private readonly List<ICorePanelInformation> _notified = new List<ICorePanelInformation>();
        private int? _currentFileId;

        public PanelInformationRecordsParserTests()
        {
            var ioc = IocManager.Instance;
            ioc.RegisterType<ICorePanelInformation, CorePanelInformation>();
            ioc.RegisterType<IPanelInformationRecords, PanelInformationRecords>();
            ioc.RegisterType<IPanelInformationRecordHeaderAttributeCollection, PanelInformationRecordHeaderAttributeCollection>();
            ioc.RegisterType<IPanelInformationRecordPanelVersion, PanelInformationRecordPanelVersion>();
            ioc.RegisterType<IPanelInformationRecordItemCollection, PanelInformationRecordItemCollection>();
            ioc.RegisterType<IPanelInformationRecordItem, PanelInformationRecordItemActivitySensor>(PanelInformationRecordRecordTypeEnum.ActivitySensor.ToString());
            ioc.RegisterType<IPanelInformationRecordItem, PanelInformationRecordItemSosAndSafety>(PanelInformationRecordRecordTypeEnum.SosAndSafety.ToString());
            ioc.RegisterType<IPanelInformationRecordAttributeCollection, PanelInformationRecordAttributeCollection>();
            ioc.RegisterType<IDeviceAssociationCollection, DeviceAssociationCollection>();
            ioc.RegisterType<IDeviceAdl, DeviceAdl>();
            ioc.RegisterType<IPanelInformationRecordDialingPlanDialSequence, PanelInformationRecordDialingPlanDialSequence>();
        }

        private PanelInformationRecordsParserByteArray Parser() =>
            new PanelInformationRecordsParserByteArray(
                Fake<IPanelsDataManagerAdl>.Of(new() { ["GetPanelIdByAccountIdentifier"] = a => (string)a[0] == "12345678" ? 7 : null }),
                Fake<IAdlPanelHandler>.Of(new() { ["GetDevices"] = _ => new List<IDeviceAdl>() }),
                Fake<IDevicesDataManagerAdl>.Of(new() { ["GetCurrentPanelInformationRecordId"] = _ => _currentFileId }),
                Fake<IStatesDataManager>.Of(),
                Fake<INotifyPanelMessageArrivedHandler>.Of(new() { ["NotifyPanelMessageArrived"] = a => { _notified.Add((ICorePanelInformation)a[0]); return null; } }),
                Fake<IDeviceNameHandler>.Of(),
                Fake<IBatchFileManager>.Of());

        private static string Attr(PanelInformationRecordAttributeTypeEnum type, string value) => $"{(int)type:X2}={value}";

        private static PanelInformationRecordsRawDataByte File(string body = null, string end = "CRC9F3A")
        {
            var header = "ACT0000000812345678"
                       + $"DEV00000004{(int)PanelDeviceTypes.InteractiveIcon:D2}{(int)PanelServicePackages.Express:X2}"
                       + "FIL000000080000002A"
                       + "VER0000000801020304";
            var sensor = string.Join(",",
                Attr(PanelInformationRecordAttributeTypeEnum.SensorGroupAndActivityType, "00"),
                Attr(PanelInformationRecordAttributeTypeEnum.DeviceType, $"{(int)AdlHardwareDeviceTypeEnum.BleIBeacon:X2}"),
                Attr(PanelInformationRecordAttributeTypeEnum.DeviceId, "0C"),
                Attr(PanelInformationRecordAttributeTypeEnum.DeviceSerial, "abc123"),
                Attr(PanelInformationRecordAttributeTypeEnum.PanelPairingRegistrationWindowOpen, "00"),
                Attr(PanelInformationRecordAttributeTypeEnum.KeypadAddress, "1F"),
                Attr(PanelInformationRecordAttributeTypeEnum.Name, "Kitchen"));
            body ??= $"{{{(int)PanelInformationRecordAllItemTypeEnum.ActivitySensor:X2}:{sensor}}}"
                   + $"{{{(int)PanelInformationRecordAllItemTypeEnum.DialPlan:X2}:01=00,02=01;0A,03=3}}";
            var text = $"PUT panel_info.dat\r\nEHCI{header}INF{body.Length:X8}{body}{end}";
            return new PanelInformationRecordsRawDataByte { Data = Encoding.ASCII.GetBytes(text) };
        }

        [Fact]
        public void A_panel_information_file_gives_its_header_devices_and_dialing_plan()
        {
            var records = Parser().Parse(File());

            Assert.Equal("12345678", _notified.Single().Account);
            Assert.Equal(PanelServicePackages.Express, _notified.Single().PanelServicePackage);
            Assert.Equal(PanelDeviceTypes.InteractiveIcon, _notified.Single().DeviceType);
            Assert.Equal((7, 0x2Au, true, "panel_info.dat"), (records.PanelId, records.FileId, records.IsFirstTime, records.FileName));
            Assert.Equal((1, 2, 3, 4), (records.PanelVersion.Major, records.PanelVersion.Minor, records.PanelVersion.Micro, records.PanelVersion.MemoryMap));
            Assert.Equal(PanelDeviceTypes.GSM, records.PanelDeviceType);

            var item = Assert.Single(records.Items);
            Assert.Equal(PanelInformationRecordRecordTypeEnum.ActivitySensor, item.ItemType);
            var device = item.Device;
            Assert.Equal((12, ActvtTypes.ACTVT_MAIN, "abc123", (int)TableTypesEnum.PERIPHERAL_DEVICE), (device.DeviceId, device.ActivityType, device.Serial, device.DeviceFamily));
            Assert.Equal(AdlHardwareDeviceTypeEnum.BleIBeacon, device.HardwareType);
            Assert.Equal("1F", device.DeviceAttributes[PanelInformationRecordAttributeTypeEnum.KeypadAddress]);
            Assert.False(device.DeviceAttributes.ContainsKey(PanelInformationRecordAttributeTypeEnum.Name));
            Assert.Equal(new[] { device.DeviceIdentifier }, records.Items.NewDeviceIdentifiers);
            Assert.Same(device, Assert.Single(records.Items.ToUpdate));

            var plan = Assert.IsAssignableFrom<IPanelInformationRecordDialingPlanDialSequence>(Assert.Single(records.DialingPlans));
            Assert.Equal(AdlConfigFileDialerPlanSequenceTypeEnum.SequenceUseAllFirstDestinations, plan.SequenceType);
            Assert.Equal(new List<int> { 1, 10 }, plan.Sequence);
            Assert.Equal(3, plan.NumberOfAttempts);
        }

        [Fact]
        public void A_file_no_newer_than_the_panels_current_one_is_ignored()
        {
            _currentFileId = 0x2A;

            Assert.Null(Parser().Parse(File()));
        }

        [Fact]
        public void A_file_without_its_CRC_or_with_an_unknown_panel_is_refused()
        {
            Assert.Throws<BaseServerException>(() => Parser().Parse(File(end: "")));

            var unknownPanel = File();
            unknownPanel.Data = Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(unknownPanel.Data).Replace("12345678", "87654321"));
            Assert.Throws<BaseServerException>(() => Parser().Parse(unknownPanel));
        }
    }
}
