namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// The actions for the tokens of one sending, one per token.
    /// </summary>
    public class PushNotificationResponseActionItemDtoCollection : List<PushNotificationResponseActionItemDto>
    {
        /// <summary>
        /// Adds the action of a token, or replaces the one it had.
        /// </summary>
        public void AddOrUpdate(PushNotificationResponseActionItemDto item)
        {
            RemoveAll(o => o.Token == item.Token);
            Add(item);
        }

        public List<string> GetAllTokens()
        {
            return this.Select(o => o.Token).Distinct().ToList();
        }

        public Dictionary<PushNotificationResponseActionEnum, List<PushNotificationResponseActionItemDto>> GetGroupedByAction()
        {
            return this.GroupBy(o => o.Action).ToDictionary(o => o.Key, o => o.ToList());
        }

        public string ToLogString()
        {
            return string.Join(Environment.NewLine, this.Select(o => o.ToString()));
        }
    }
}
