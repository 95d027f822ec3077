using System;
using WeR.Infrastructure.ServicePackages;

namespace BL.Settings.Vendor
{
    public class VendorNames : IVendorNames
    {
        public string GetByLanguageOrDefault(int languageId) => throw new NotImplementedException();
    }
}
