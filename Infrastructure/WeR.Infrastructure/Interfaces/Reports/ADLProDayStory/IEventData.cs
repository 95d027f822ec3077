/*
 * An event placed at a device and room, with a logical location and activity, a device label and
 * an optional unknown-location threshold.
 */
using MvcAdlApi.NewCode.Enum;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IEventData : IEventDataBase
    {
        int DeviceId { get; set; }
        ActvtTypes LogicalLocation { get; set; }
        LogicalActivityTypesEnum LogicalActivity { get; set; }
        int RoomId { get; set; }
        string DeviceLabel { get; set; }
        int? UnknownLocationThreshold { get; set; }
    }
}
