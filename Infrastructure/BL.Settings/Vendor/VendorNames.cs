using System.Collections.Generic;
using WeR.Infrastructure.ServicePackages;

namespace BL.Settings.Vendor
{
    /// <summary>
    /// A vendor's name in each language (by language id).
    /// </summary>
    public class VendorNames : IVendorNames
    {
        private const int DefaultLanguageId = 1;

        public Dictionary<int, string> Names { get; } = new Dictionary<int, string>();

        /// <summary>The name in the language, else in the default language; null when it has neither.</summary>
        public string GetByLanguageOrDefault(int languageId)
        {
            return Names.TryGetValue(languageId, out var name) || Names.TryGetValue(DefaultLanguageId, out name) ? name : null;
        }
    }
}
