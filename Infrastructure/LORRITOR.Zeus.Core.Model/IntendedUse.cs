namespace LORRITOR.Zeus.Core.Model
{
    /// <summary>
    /// How a public member is meant to be used.
    /// </summary>
    public enum IntendedUse
    {
        Read
    }
}
