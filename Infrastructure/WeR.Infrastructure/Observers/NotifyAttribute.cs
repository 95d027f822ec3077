namespace WeR.Infrastructure.Observers
{
    /// <summary>
    /// Marks a property whose changes observers are told of; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NotifyAttribute : Attribute
    {
    }
}
