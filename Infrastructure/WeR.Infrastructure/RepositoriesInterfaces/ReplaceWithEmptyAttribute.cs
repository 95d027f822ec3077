using System;

namespace WeR.Infrastructure.RepositoriesInterfaces
{
    /// <summary>
    /// Marks a property that the product's serializer wrote as empty when null; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReplaceWithEmptyAttribute : Attribute
    {
    }
}
