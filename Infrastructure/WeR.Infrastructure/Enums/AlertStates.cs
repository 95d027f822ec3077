namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The state of a resident's alerts (the lowest alert state; 0 is critical).
    /// </summary>
    public enum AlertStates
    {
    }
}
