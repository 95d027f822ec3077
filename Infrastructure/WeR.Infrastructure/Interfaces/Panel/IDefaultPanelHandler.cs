namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The default panel of a user.
    /// </summary>
    public interface IDefaultPanelHandler
    {
        int? SetDefaultPanel(string userName);
        int? SetDefaultPanel(string userName, int panelId);
    }
}
