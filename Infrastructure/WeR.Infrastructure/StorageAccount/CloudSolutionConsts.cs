namespace WeR.Infrastructure.StorageAccount
{
    public static class CloudSolutionConsts
    {
        /// <summary>
        /// The name the event uploader's extension DLLs go under.
        /// </summary>
        public const string EupDlls = "EupDlls";
    }
}
