namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// An SOS and safety (button) item.
    /// </summary>
    public interface IPanelInformationRecordItemSosAndSafety : IPanelInformationRecordItem
    {

    }
}
