namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    /// <summary>
    /// A bathroom and the restroom that shares its installation (a combined room).
    /// </summary>
    public interface IPanelCombinedInstalltion
    {
        int BathroomRoomId { get; set; }
        int RestroomRoomId { get; set; }
    }
}
