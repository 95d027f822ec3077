namespace WeR.Infrastructure.Interfaces.Vendors
{
    /// <summary>
    /// What a vendor's accounts get at the affiliated alarm centre.
    /// </summary>
    public interface IAffiliatedSettings
    {
        string AffiliatedDefaultAccountAddress { get; }
        string AffiliatedDefaultAccountCity { get; }
        string AffiliatedDefaultAccountTemplate { get; }
        string AffiliatedDefaultAccountState { get; }
        string AffiliatedDefaultAccountZip { get; }
    }
}
