/*
 * Keeps a process-wide, in-memory cache of localized strings and turns key-based templates into
 * display text. A single lazily created instance loads the language map and the localized
 * resources for five entity types, and a timer then reloads the resources at a configured
 * interval. GetResource, the reload and ReportRulesDictionary all take the same lock, so a lookup
 * waits while a reload is in progress. Translation methods either hand a template to
 * AdlTranslator, which calls back into GetResource, or parse the fixed three-part and embedded
 * formats themselves, while ToADLStr builds the templates those methods read.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Timers;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Resources;
using Resource = ADLResources;
using WeR.Infrastructure.TimerUtils;
using WeR.Infrastructure.Configuration;
using log4net;
using WeR.Infrastructure.Extensions;

namespace ADLResources
{
    public class ResourceHelper
    {
        //Singleton pattern
        private static readonly object Locker = new object();
        /// <summary>
        /// Created once, under Locker, by Instance; every access to it takes that lock.
        /// </summary>
        private static ResourceHelper _instance;

        private readonly IResourceLocalizedDataAccess _resourceLocalizedDataAccess;
        private readonly IADLUserDataAccess _usersDataManager;

        private readonly ITimerComponent _timerComponent;
        /// <summary>
        /// The refresh period in milliseconds, derived from a setting given in minutes.
        /// </summary>
        private int _refreshInterval;

        /// <summary>
        /// The same prefix AdlTranslator reads as a resource key token; ToADLStr puts it in front
        /// of every string it builds.
        /// </summary>
        public const string KEY_LITERAL_FLAG = "#{c}";
        public const string TIME_LITERAL_FLAG = "#{t}";

        private readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        //Singleton pattern

        private ResourceLocalizedValueDtoCollection _localizedResources = new ResourceLocalizedValueDtoCollection();

        /// <summary>
        /// Maps a culture name, as in CultureInfo.Name, to the language id stored with each
        /// resource. It is filled once in the constructor and is not refreshed by the timer.
        /// </summary>
        private Dictionary<string, int> _mapLanguageLocaleToId = new Dictionary<string, int>();

        private int _defaultLanguage = 1;

        //Contais objects for thread synchronization
        private object _resourceSyncObject = new object();


        private ResourceHelper()
        {
            // Must run first, because LoadStringsFromDB clears the report rules cache that this
            // creates.
            FillResources();
            _resourceLocalizedDataAccess = IocManager.Instance.Resolve<IResourceLocalizedDataAccess>();
            _usersDataManager = IocManager.Instance.Resolve<IADLUserDataAccess>();
            var languages = _usersDataManager.GetLanguages();

            foreach (var language in languages)
            {
                _mapLanguageLocaleToId[language.LanguageKey] = language.LanguageId;
            }

            // With the default of 10 minutes this gives 10 * 1000 * 60 = 600000 ms.
            _refreshInterval = Config.GetSettingByKey("ResourceStringsRefreshInterval", 10) * 1000 * 60; // 10 minutes

            _timerComponent = IocManager.Instance.Resolve<ITimerComponent>();

            // The first load runs before the timer is wired up, so the cache already has data when
            // the constructor returns.
            LoadStringsFromDB();
            _timerComponent.Elapsed += _timerComponent_Elapsed;
            _timerComponent.Init(_refreshInterval, true);
        }

        public static ResourceHelper Instance
        {
            get
            {
                lock (Locker)
                {
                    if (_instance == null)
                        _instance = new ResourceHelper();
                    return _instance;
                }
            }
        }

        private void _timerComponent_Elapsed(object sender, ElapsedEventArgs e)
        {
            LoadStringsFromDB();
        }

        private void LoadStringsFromDB()
        {
            // All five collections are fetched before the cache is cleared, and the whole swap
            // happens under the lock. Clearing the per-culture report rules makes
            // ReportRulesDictionary rebuild them from the new data. A null collection is skipped.
            lock (_resourceSyncObject)
            {
                List<ResourceLocalizedValueDtoCollection> resources = new List<ResourceLocalizedValueDtoCollection>();
                resources.Add(_resourceLocalizedDataAccess.GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum.Emails));
                resources.Add(_resourceLocalizedDataAccess.GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum.SMS));
                resources.Add(_resourceLocalizedDataAccess.GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum.ReportRules));
                resources.Add(_resourceLocalizedDataAccess.GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum.HistoryEvents));
                resources.Add(_resourceLocalizedDataAccess.GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum.adl_system_texts));

                _localizedResources.Clear();
                if (reportRulesDictionary != null)
                    reportRulesDictionary.Clear();

                foreach (var collection in resources)
                {
                    if (collection != null)
                    {
                        _localizedResources.AddRange(collection);
                    }
                }
            }
        }

        public string GetResource(CultureInfo ci, ResourceLocalizedEntityTypesEnum entityType, string resourceName, bool returnResourceKeyIfValueNotFound = false, int? vendorId = null, string secondaryKey = null, int? servicePackageId = null)
        {
            lock (_resourceSyncObject)
            {
                // The language id comes from the culture name, so a culture missing from the map
                // makes the dictionary indexer throw KeyNotFoundException. A missing resource
                // yields null.
                var res = _localizedResources.GetResource(resourceName, entityType, vendorId, secondaryKey, servicePackageId, _mapLanguageLocaleToId[ci.Name]);

                return res != null ? res.Value : null;
            }
        }

        private void FillResources()
        {
            reportRulesDictionary = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
        }

        public string ToADLTranslatedStr(string unformatted, ResourceType resType, CultureInfo ci = null, string defaultValue = null, string secondaryKey = null)
        {
            var toRet = "";
            var resourceKey = "";

            try
            {
                // A null culture falls back to the current culture. Errors other than a missing
                // manifest resource are wrapped and rethrown.
                var culture = ci ?? CultureInfo.CurrentCulture;
                var adlTranslator = new AdlTranslator(unformatted, resType, culture, secondaryKey);
                toRet = adlTranslator.Translate();
            }
            catch (MissingManifestResourceException)
            {
                Logger.Error("The resource '" + resourceKey + "' could not be be found in " + resType + ", lang " + ci.TwoLetterISOLanguageName);
                // Without a default value the result stays an empty string.
                if (defaultValue != null)
                    toRet = defaultValue;
            }
            catch (Exception e)
            {
                throw new Exception("Impossible to parse string. See inner exception for details.", e);
            }

            return toRet;
        }

        /// <summary>
        /// Only Mail, SMS and ReportRules, and their aliases, are mapped; HistoryEvents gets an
        /// empty string here, with no SMS fallback as in AdlTranslator.
        /// </summary>
        private string GetValuesFromResFile(string key, ResourceType resourceType, CultureInfo ci)
        {
            switch (resourceType)
            {
                case ResourceType.Mail:
                    return GetResource(ci, ResourceLocalizedEntityTypesEnum.Emails, key);
                case ResourceType.SMS:
                    return GetResource(ci, ResourceLocalizedEntityTypesEnum.SMS, key);
                case ResourceType.ReportRules:
                    return GetResource(ci, ResourceLocalizedEntityTypesEnum.ReportRules, key);
                default:
                    return string.Empty;
            }
        }

        public string ToADLTranslatedFixedStr(string unformatted, ResourceType resType, CultureInfo ci = null, string defaultValue = null)
        {
            var toRet = "";
            var resourceKeyAndType = "";


            try
            {
                //If the string is internaly formatted for the ADL
                if (unformatted.StartsWith(KEY_LITERAL_FLAG))
                {
                    if (ci == null)
                        ci = CultureInfo.InstalledUICulture;

                    //Split the toIn string with the separato, get the resourceKey and the remainig format args and the placeholder flags
                    var stringSplits = unformatted.Split('|');

                    // The delimiter texts are read from the same resource type as the template.
                    var closeReason = GetValuesFromResFile("CLOSE_REASON_DELIMETER", resType, ci);
                    var closeDescription = GetValuesFromResFile("CLOSE_DESCRIPTION_DELIMETER", resType, ci);

                    // Every part, including the key part, is translated separately, but only index
                    // 1 is used below.
                    var resultsToStringArray = stringSplits.Select(p => p.ToADLTranslatedStr(resType, ci)).ToArray();
                    // Only a three-part string produces output; any other part count leaves the
                    // result empty.
                    if (stringSplits.Length == 3)
                    {
                        // TrimStart removes any leading run of the characters '#', '{', 'c' and
                        // '}', leaving the key.
                        resourceKeyAndType = stringSplits[0].TrimStart(KEY_LITERAL_FLAG.ToCharArray()).Trim();

                        // The resource is a format whose {0} receives the close reason delimiter.
                        toRet = string.Format(GetValuesFromResFile(resourceKeyAndType, resType, ci), closeReason);
                        try
                        {
                            // Example with parts "#{c}KEY", "R" and "D": if R translates to a
                            // non-empty text, the result is "<format>{D}<description delimiter>
                            // <translated R>". If R translates to an empty text, the result is
                            // "<format>{D}", or just the format when D is blank.
                            toRet = string.IsNullOrEmpty(resultsToStringArray[1]) ?
                                (string.IsNullOrWhiteSpace(stringSplits[2]) ? toRet : string.Format("{0}{{{1}}}", toRet,
                                    stringSplits[2])) : string.Format("{0}{{{1}}}{2} {3}", toRet, stringSplits[2],
                                    closeDescription, resultsToStringArray[1]);
                        }
                        catch (Exception)
                        {
                            Logger.Warn("Error formatting a translated string (" + resourceKeyAndType + "): " + toRet + ". ¿invalid string arguments to translate?");
                        }
                    }
                }
                else if (unformatted.StartsWith(TIME_LITERAL_FLAG))
                {
                    var rawDate = unformatted.Substring(TIME_LITERAL_FLAG.Length);
                    DateTime date;
                    // Unparseable text is returned as it is; with a null culture, formatting uses
                    // the current culture.
                    toRet = DateTime.TryParse(rawDate, out date)
                        ? date.ToString("t", ci)
                        : rawDate;
                }
                else
                {
                    toRet = unformatted;
                }
            }
            catch (MissingManifestResourceException)
            {
                Logger.Error("The resource '" + resourceKeyAndType + "' could not be be found in " + resType + ", lang " + ci.TwoLetterISOLanguageName);
                if (defaultValue != null)
                    toRet = defaultValue;
            }
            catch (Exception e)
            {
                throw new Exception("Impossible to parse string. See inner exception for details.", e);
            }
            return toRet;
        }

        public string ToADLStr(string key, params string[] parameters)
        {
            // Example: key "K" with "a" and "" gives "#{c}K|a|". When every parameter is null or
            // empty, only "#{c}K" is returned.
            var toRet = KEY_LITERAL_FLAG + key;

            if (parameters.Length > 0)
            {
                //If has parameters parse
                if (parameters.Any(p => !string.IsNullOrEmpty(p)))
                    toRet += '|' + string.Join("|", parameters);
            }

            return toRet;
        }

        public string ToLowActvTranslatedStr(string lowActv, CultureInfo ci)
        {
            var toRet = lowActv;
            // Each match runs from a key flag to the next '#' that follows at least one character.
            // Matches are taken from the input before any replacement.
            var pattern = @"#{c}(.+?)#";
            foreach (var match in Regex.Matches(toRet, pattern))
            {
                // The closing '#' is trimmed, so only the text before it is replaced. Example:
                // "#{c}#{c}KEY#" is matched whole, trimmed to "#{c}#{c}KEY" and reduced to
                // "#{c}KEY" before translation.
                var matchStr = match.ToString().TrimEnd('#');
                var res = matchStr;
                var final = "";
                if (matchStr.StartsWith("#{c}#{c}") && matchStr.Length > (KEY_LITERAL_FLAG).Length * 2)
                {
                    //#{c}#{cCANCELLATION} -> #{cCANCELLATION}
                    res = matchStr.Substring(KEY_LITERAL_FLAG.Length);
                }
                final = res.ToADLTranslatedStr(ResourceType.ReportRules, ci);

                // Replace swaps every occurrence of the matched text, not just this one.
                toRet = toRet.Replace(matchStr, final);
            }

            return toRet;
        }

        public string ExtractKeyFromADLString(string formatted)
        {
            var toRet = "";

            // Every flag occurrence is removed and the text before the first '|' is kept, so
            // "#{c}KEY|a" gives "KEY". Strings without the leading flag give an empty string.
            if (formatted.StartsWith(KEY_LITERAL_FLAG))
                toRet = formatted.Replace(KEY_LITERAL_FLAG, "").Split('|')[0];

            return toRet;
        }

        /// <summary>
        /// A per-culture cache that maps report rule keys to values, keyed by culture name and
        /// cleared on each reload.
        /// </summary>
        ConcurrentDictionary<string, ConcurrentDictionary<string, string>> reportRulesDictionary { get; set; }
        public ConcurrentDictionary<string, string> ReportRulesDictionary(CultureInfo currentCulture)
        {
            lock(_resourceSyncObject)
            {
                // Built lazily for each culture from the cached ReportRules resources with that
                // culture's language id. A duplicate key keeps its first value, because TryAdd
                // does not overwrite.
                if (!reportRulesDictionary.ContainsKey(currentCulture.Name))
                {
                    ConcurrentDictionary<string, string> newCD = new ConcurrentDictionary<string, string>();

                    foreach (var resource in _localizedResources.Where(r => r.EntityType == ResourceLocalizedEntityTypesEnum.ReportRules && r.LanguageId == _mapLanguageLocaleToId[currentCulture.Name])
                           .Select(i => new DictionaryEntry(i.Key, i.Value)))
                    {
                        newCD.TryAdd((string)resource.Key, (string)resource.Value);
                    }

                    reportRulesDictionary.TryAdd(currentCulture.Name, newCD);
                }

                // Returns the cached instance, so a caller that holds it keeps the old contents
                // after a reload clears the cache.
                return reportRulesDictionary[currentCulture.Name];
            }
        }
    }
}
