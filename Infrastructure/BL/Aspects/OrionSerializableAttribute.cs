namespace BL.Aspects
{
    /// <summary>
    /// The product's serialization aspect; nothing weaves it here, it marks the classes it served.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class OrionSerializableAttribute : Attribute
    {
    }
}
