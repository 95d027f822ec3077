namespace WeR.Infrastructure.ExternalParties
{
    /// <summary>
    /// Constants of the Bralatra integration.
    /// </summary>
    public static class BralatraConstants
    {
        /// <summary>
        /// The external id of the TorviDex vendor.
        /// </summary>
        public const string TorviDexKey = "TorviDex";
    }
}
