/*
 * Translates between three activity vocabularies: an event's device location, the logical activity
 * and the multi-day report's activity type. Each direction is its own switch, and several values
 * share one target, so a round trip can land on a different value than the one it started from. A
 * value without a case maps to the None of the target type.
 */
using WeR.Infrastructure.Enums;

namespace MvcAdlApi.NewCode.Enum
{
    /// <summary>
    /// Conversions between the location (activity device type) of an event, its logical activity
    /// and the activity type of the multi-day report.
    /// </summary>
    public static class LogicalActivityTypesExtensions
    {
        /// <summary>
        /// Each listed location maps to one logical activity. Sleep_Unconfirmed, Unknown and
        /// OutOfHome are never produced, and any unlisted location gives None.
        /// </summary>
        public static LogicalActivityTypesEnum ToLogical(this ActvtTypes location)
        {
            switch (location)
            {
                case ActvtTypes.Bedroom: return LogicalActivityTypesEnum.Sleep;
                case ActvtTypes.AckFrontDoor: return LogicalActivityTypesEnum.FrontDoor;
                case ActvtTypes.BathroomEvent: return LogicalActivityTypesEnum.Restroom;
                case ActvtTypes.BathroomEventBathroom: return LogicalActivityTypesEnum.Bathroom;
                case ActvtTypes.ShowerEvent: return LogicalActivityTypesEnum.Bathroom_Cabinet_Fridge_Door;
                case ActvtTypes.CabinetEvent: return LogicalActivityTypesEnum.Kitchen;
                case ActvtTypes.FridgeEventCabinet: return LogicalActivityTypesEnum.Meal;
                case ActvtTypes.CameraEvent: return LogicalActivityTypesEnum.Camera;
                case ActvtTypes.Out_of_home: return LogicalActivityTypesEnum.Outside;
                default: return LogicalActivityTypesEnum.None;
            }
        }

        public static ActvtTypes ToLocation(this LogicalActivityTypesEnum activity)
        {
            switch (activity)
            {
                // Both sleep values share Bedroom, so Sleep_Unconfirmed taken through ToLocation
                // and back through ToLogical comes out as Sleep.
                case LogicalActivityTypesEnum.Sleep:
                case LogicalActivityTypesEnum.Sleep_Unconfirmed: return ActvtTypes.Bedroom;
                case LogicalActivityTypesEnum.FrontDoor: return ActvtTypes.AckFrontDoor;
                case LogicalActivityTypesEnum.Restroom: return ActvtTypes.BathroomEvent;
                case LogicalActivityTypesEnum.Bathroom: return ActvtTypes.BathroomEventBathroom;
                case LogicalActivityTypesEnum.Bathroom_Cabinet_Fridge_Door: return ActvtTypes.ShowerEvent;
                case LogicalActivityTypesEnum.Kitchen: return ActvtTypes.CabinetEvent;
                case LogicalActivityTypesEnum.Meal: return ActvtTypes.FridgeEventCabinet;
                case LogicalActivityTypesEnum.Camera: return ActvtTypes.CameraEvent;
                // Outside and OutOfHome share Out_of_home, which ToLogical turns into Outside.
                // None and Unknown fall to the default and give ActvtTypes.None.
                case LogicalActivityTypesEnum.Outside:
                case LogicalActivityTypesEnum.OutOfHome: return ActvtTypes.Out_of_home;
                default: return ActvtTypes.None;
            }
        }

        /// <summary>
        /// Camera has no report type here and gives None, although ToLocation maps it to
        /// CameraEvent. Unknown and None also give None.
        /// </summary>
        public static MultiDayStoryReportActivityTypesEnum ToMultiDayStoryReportActivityType(this LogicalActivityTypesEnum activity)
        {
            switch (activity)
            {
                case LogicalActivityTypesEnum.Sleep:
                case LogicalActivityTypesEnum.Sleep_Unconfirmed: return MultiDayStoryReportActivityTypesEnum.Sleep;
                case LogicalActivityTypesEnum.FrontDoor: return MultiDayStoryReportActivityTypesEnum.FrontDoor;
                case LogicalActivityTypesEnum.Restroom: return MultiDayStoryReportActivityTypesEnum.Restroom;
                case LogicalActivityTypesEnum.Bathroom: return MultiDayStoryReportActivityTypesEnum.Bathroom;
                // Bathroom_Cabinet_Fridge_Door is the report's Shower, matching its ShowerEvent
                // location.
                case LogicalActivityTypesEnum.Bathroom_Cabinet_Fridge_Door: return MultiDayStoryReportActivityTypesEnum.Shower;
                case LogicalActivityTypesEnum.Kitchen: return MultiDayStoryReportActivityTypesEnum.Kitchen;
                case LogicalActivityTypesEnum.Meal: return MultiDayStoryReportActivityTypesEnum.Meal;
                case LogicalActivityTypesEnum.Outside:
                case LogicalActivityTypesEnum.OutOfHome: return MultiDayStoryReportActivityTypesEnum.OutOfHome;
                default: return MultiDayStoryReportActivityTypesEnum.None;
            }
        }

        /// <summary>
        /// Maps each report type back to one logical value. None, or any unlisted type, gives
        /// LogicalActivityTypesEnum.None.
        /// </summary>
        public static LogicalActivityTypesEnum ToLogicalActivityType(this MultiDayStoryReportActivityTypesEnum activityType)
        {
            switch (activityType)
            {
                case MultiDayStoryReportActivityTypesEnum.Sleep: return LogicalActivityTypesEnum.Sleep;
                case MultiDayStoryReportActivityTypesEnum.FrontDoor: return LogicalActivityTypesEnum.FrontDoor;
                case MultiDayStoryReportActivityTypesEnum.Restroom: return LogicalActivityTypesEnum.Restroom;
                case MultiDayStoryReportActivityTypesEnum.Bathroom: return LogicalActivityTypesEnum.Bathroom;
                case MultiDayStoryReportActivityTypesEnum.Shower: return LogicalActivityTypesEnum.Bathroom_Cabinet_Fridge_Door;
                case MultiDayStoryReportActivityTypesEnum.Kitchen: return LogicalActivityTypesEnum.Kitchen;
                case MultiDayStoryReportActivityTypesEnum.Meal: return LogicalActivityTypesEnum.Meal;
                // The report's OutOfHome comes back as Outside, so OutOfHome taken to the report
                // and back ends as Outside. Sleep_Unconfirmed likewise ends as Sleep.
                case MultiDayStoryReportActivityTypesEnum.OutOfHome: return LogicalActivityTypesEnum.Outside;
                default: return LogicalActivityTypesEnum.None;
            }
        }
    }
}
