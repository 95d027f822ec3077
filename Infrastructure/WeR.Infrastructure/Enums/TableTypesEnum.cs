namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The device family (the table a device is kept in).
    /// </summary>
    public enum TableTypesEnum
    {
        PERIPHERAL_DEVICE = 1,
        BTN = 2
    }
}
