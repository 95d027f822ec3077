namespace LORRITOR.Bumblebee.Events
{
    /// <summary>
    /// The protocol a panel speaks.
    /// </summary>
    public enum ProtocolType
    {
        Siren3000
    }
}
