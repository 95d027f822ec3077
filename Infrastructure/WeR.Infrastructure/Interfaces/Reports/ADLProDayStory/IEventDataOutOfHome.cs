/*
 * An out-of-home period whose logical location and activity are read-only, and which converts to
 * ordinary event data.
 */
using MvcAdlApi.NewCode.Enum;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IEventDataOutOfHome : IEventDataBase
    {
        ActvtTypes LogicalLocation { get; }
        LogicalActivityTypesEnum LogicalActivity { get; }
        IEventData ConvertToEventData();
    }
}
