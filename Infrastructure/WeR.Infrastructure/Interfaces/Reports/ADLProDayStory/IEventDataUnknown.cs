/*
 * An event at an unknown location that records the device, room, logical location and activity of
 * the event before it.
 */
using MvcAdlApi.NewCode.Enum;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IEventDataUnknown : IEventDataBase
    {
        int PreviousDeviceId { get; set; }
        ActvtTypes PreviousLogicalLocation { get; set; }
        LogicalActivityTypesEnum PreviousLogicalActivity { get; set; }
        int PreviousRoomId { get; set; }
    }
}
