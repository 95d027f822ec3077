namespace LORRITOR.EventUploader.Infrastructure.Interfaces
{
    /// <summary>
    /// The subscribers of each panel.
    /// </summary>
    public interface IEupPanelCache
    {
        int[] GetPanelSubscribers(int panelId);

        void Refresh();
    }
}
