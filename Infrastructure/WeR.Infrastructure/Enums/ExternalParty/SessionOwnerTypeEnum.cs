namespace WeR.Infrastructure.Enums.ExternalParty
{
    /// <summary>
    /// Who owns a session: a user or a device.
    /// </summary>
    public enum SessionOwnerTypeEnum
    {
        User,
        Device
    }
}
