namespace WeR.Infrastructure.Enums.ADL
{
    /// <summary>
    /// The installation state of an ADL Express panel.
    /// </summary>
    public enum AdlExpressInstallStatusEnum
    {
        None,
        Success
    }
}
