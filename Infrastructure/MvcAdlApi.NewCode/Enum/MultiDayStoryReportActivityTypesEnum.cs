namespace MvcAdlApi.NewCode.Enum
{
    /// <summary>
    /// The activity types the multi-day story report lists.
    /// </summary>
    public enum MultiDayStoryReportActivityTypesEnum
    {
        /// <summary>
        /// Values are numbered by order from None = 0; inserting one renumbers those after it.
        /// </summary>
        None,
        Sleep,
        FrontDoor,
        Restroom,
        Bathroom,
        Shower,
        Kitchen,
        Meal,
        OutOfHome
    }
}
