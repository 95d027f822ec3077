namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// How an external system event carries its state.
    /// </summary>
    public enum ExternalSystemStateTypeEnum
    {
        Unknown,
        State,
        Bitwise,
        Open,
        UP,
        Fail,
        Away
    }
}
