namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// A vendor's name in each language.
    /// </summary>
    public interface IVendorNames
    {
        string GetByLanguageOrDefault(int languageId);
    }
}
