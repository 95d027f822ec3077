namespace WeR.Infrastructure.ClientUpdates
{
    /// <summary>
    /// An update of a panel that the clients watching it are told of.
    /// </summary>
    public abstract class UserUpdate : EventArgs
    {
        protected UserUpdate(string eventName, int panelId)
        {
            EventName = eventName;
            PanelId = panelId;
        }

        public string EventName { get; }
        public int PanelId { get; }
    }
}
