/*
 * Exposes the singleton's translation helpers as string extension methods, each forwarding its
 * arguments unchanged to ResourceHelper.Instance.
 */
using System.Globalization;

namespace ADLResources
{
    public static class ResourceHelperExtensions
    {
        public static string ToLowActvTranslatedStr(this string lowActv, CultureInfo ci)
        {
            // The first call to any of these creates the singleton, which loads languages and
            // resources through the data access layer.
            return ResourceHelper.Instance.ToLowActvTranslatedStr(lowActv, ci);
        }

        public static string ToADLTranslatedStr(this string unformatted, ResourceType resType, CultureInfo ci = null, string defaultValue = null, string secondaryKey = null)
        {
            return ResourceHelper.Instance.ToADLTranslatedStr(unformatted, resType, ci, defaultValue, secondaryKey);
        }

        /// <summary>
        /// Called on a key: "K".ToADLStr("a") gives "#{c}K|a".
        /// </summary>
        public static string ToADLStr(this string key, params string[] parameters)
        {
            return ResourceHelper.Instance.ToADLStr(key, parameters);
        }

        public static string ToADLTranslatedFixedStr(this string unformatted, ResourceType resType, CultureInfo ci = null, string defaultValue = null)
        {
            return ResourceHelper.Instance.ToADLTranslatedFixedStr(unformatted, resType, ci, defaultValue);
        }
    }
}
