namespace WeR.Infrastructure.Interfaces.Monitoring
{
    /// <summary>
    /// A page of a list.
    /// </summary>
    public interface IItemsFilter
    {
        int Skip { get; }
        int Take { get; }
    }
}
