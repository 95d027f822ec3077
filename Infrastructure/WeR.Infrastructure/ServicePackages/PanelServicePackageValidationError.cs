using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// What a panel's service package refuses, by source, category and sub-category; as text it is JSON.
    /// </summary>
    public class PanelServicePackageValidationError
    {
        public List<ValidationErrorSource> ValidationErrorSources { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, new StringEnumConverter());
        }
    }
}
