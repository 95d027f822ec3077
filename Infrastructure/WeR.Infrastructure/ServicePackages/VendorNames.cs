namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// A vendor's name by language.
    /// </summary>
    public class VendorNames : Dictionary<int, string>
    {
        public string GetByLanguageOrDefault(int languageId)
        {
            return TryGetValue(languageId, out var name) ? name : null;
        }
    }
}
