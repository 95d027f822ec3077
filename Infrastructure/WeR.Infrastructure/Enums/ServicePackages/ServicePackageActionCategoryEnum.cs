namespace WeR.Infrastructure.Enums.ServicePackages
{
    /// <summary>
    /// The category of an action checked against the service package.
    /// </summary>
    public enum ServicePackageActionCategoryEnum
    {
        None,
        Camera,
        Device,
        HistoryVideoClips,
        IpCamera,
        Speaker,
        Video
    }
}
