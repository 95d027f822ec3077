namespace MvcAdlApi.NewCode.Enum
{
    /// <summary>
    /// What a resident is doing, as the day-story reports show it.
    /// </summary>
    public enum LogicalActivityTypesEnum
    {
        None,
        Unknown,
        Sleep,
        Sleep_Unconfirmed,
        FrontDoor,
        Restroom,
        Bathroom,
        Bathroom_Cabinet_Fridge_Door,
        Kitchen,
        Meal,
        Camera,
        Outside,
        OutOfHome
    }
}
