namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// An activity sensor item.
    /// </summary>
    public interface IPanelInformationRecordItemActivitySensor : IPanelInformationRecordItem
    {

    }
}
