/*
 * Expands a '|'-separated template into localized text. Translate reads one token at the current
 * position and branches on its prefix. A resource key has its format string looked up and filled
 * by recursively translating the following tokens. A date is shown as a short time, a numeric time
 * zone id becomes its translated name, and any other token is returned as literal text. Each
 * reader returns the position just past the consumed token and its separator, so a nested key
 * consumes its own arguments before the outer format continues.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LORRITOR.Zeus.Core.Model;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.Interfaces.Vendors;

namespace ADLResources
{
    public class AdlTranslator
    {
        private readonly string _input;
        private readonly ResourceType _resourceType;
        private readonly CultureInfo _cultureInfo;
        private readonly string _secondaryKey;

        /// <summary>
        /// Resolved from the container each time a translator is constructed.
        /// </summary>
        private readonly ITimeZoneServiceDataAccess _timeZoneServiceDataAccess =
            WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<ITimeZoneServiceDataAccess>();

        private const string CsharpTag = "#{c}";
        private const string TimeTag = "#{t}";
        private const string TimeZoneTag = "#{tz}";

        public AdlTranslator(string input, ResourceType resourceType, CultureInfo ci, string secondaryKey = null)
        {
            _input = input;
            _resourceType = resourceType;
            _cultureInfo = ci;
            _secondaryKey = secondaryKey;
        }

        public string Translate()
        {
            int i;
            return Translate(0, out i);
        }

        /// <summary>
        /// Returns null at or past the end of input, which ReadFormat turns into an empty argument.
        /// </summary>
        private string Translate(int posIn, out int posOut)
        {
            if (posIn >= _input.Length)
            {
                posOut = _input.Length;
                return null;
            }

            var token = GetToken(posIn);

            if (token.StartsWith(CsharpTag))
            {
                return ReadCsharp(posIn + CsharpTag.Length, out posOut);
            }

            if (token.StartsWith(TimeTag))
            {
                return ReadDateTime(posIn + TimeTag.Length, out posOut);
            }

            if (token.StartsWith(TimeZoneTag))
            {
                return ReadTimeZone(posIn + TimeZoneTag.Length, out posOut);
            }

            return ReadStringLiteral(posIn, out posOut);
        }

        /// <summary>
        /// Example: input "#{c}KEY|a|b" enters with posIn 4, and the key token "KEY" gives posOut
        /// 8. A format "{0} and {1}" has highest index 1, so two arguments are read: "a" from 8 and
        /// "b" from 10, giving "a and b".
        /// </summary>
        private string ReadCsharp(int posIn, out int posOut)
        {
            var key = GetToken(posIn, out posOut);
            var format = GetResourceString(key);

            // When no resource is found, including for resource types GetResourceString does not
            // handle, the whole input is returned unchanged and parsing ends.
            if (format == null)
            {
                posOut = _input.Length;
                return _input;
            }

            var placeHolderIndeces = GetPlaceHolderIndeces(format);

            if (placeHolderIndeces.Length > 0)
            {
                // The argument count is the highest index plus one, so a format using only {2}
                // still consumes three tokens.
                var placeHolderCount = 1 + placeHolderIndeces.Max();
                return ReadFormat(format, placeHolderCount, posOut, out posOut);
            }

            return format;
        }

        private string ReadDateTime(int posIn, out int posOut)
        {
            string s = GetToken(posIn, out posOut);
            DateTime d;

            // The text is parsed with the current culture's rules but shown in the translator
            // culture's short time pattern; unparseable text gives an empty string.
            return DateTime.TryParse(s, out d) ? d.ToString("t", _cultureInfo) : string.Empty;
        }

        private string ReadTimeZone(int posIn, out int posOut)
        {
            var s = GetToken(posIn, out posOut);
            int timeZoneId;

            return Int32.TryParse(s, out timeZoneId) ? _timeZoneServiceDataAccess.GetTimeZoneTranslation(timeZoneId, _cultureInfo.Name).Name : string.Empty;
        }

        private string ReadStringLiteral(int posIn, out int posOut)
        {
            return GetToken(posIn, out posOut);
        }

        private string ReadFormat(string format, int placeHolderCount, int posIn, out int posOut)
        {
            posOut = posIn + format.Length;

            var formatParams = new List<object>();

            for (var i = 0; i < placeHolderCount; i++)
            {
                // An argument that is itself a key consumes its own arguments first.
                var param = Translate(posIn, out posOut) ?? string.Empty;
                formatParams.Add(param);
                posIn = posOut;
            }

            return string.Format(format, formatParams.ToArray());
        }

        private string GetToken(int posIn)
        {
            var trim = _input.Substring(posIn);
            var idx = trim.IndexOf('|');

            if (idx == -1)
            {
                idx = trim.Length;
            }

            return trim.Substring(0, idx);
        }

        private string GetToken(int posIn, out int posOut)
        {
            var token = GetToken(posIn);
            // The +1 skips the separator; after the last token this points one past the end, which
            // Translate treats as end of input.
            posOut = posIn + token.Length + 1;
            return token;
        }

        public static int[] GetPlaceHolderIndeces(string text)
        {
            try
            {
                // Splitting on both braces leaves the braced text at odd indexes: "Hi {0}, {1}"
                // yields "0" and "1". A braced part that is not a plain integer, such as "{0:N2}",
                // makes the parse fail, so no arguments are read.
                return text.Split('{', '}').Where((s, i) => i % 2 == 1).Select(int.Parse).ToArray();
            }
            catch (Exception)
            {
                return new int[0];
            }
        }

        private string GetResourceString(string token)
        {
            switch (_resourceType)
            {
                case ResourceType.SMS:
                    return ResourceHelper.Instance.GetResource(_cultureInfo, WeR.Infrastructure.Enums.Resources.ResourceLocalizedEntityTypesEnum.SMS, token, secondaryKey: _secondaryKey);
                case ResourceType.Mail:
                    return ResourceHelper.Instance.GetResource(_cultureInfo, WeR.Infrastructure.Enums.Resources.ResourceLocalizedEntityTypesEnum.Emails, token, secondaryKey: _secondaryKey);
                case ResourceType.ReportRules:
                    return ResourceHelper.Instance.GetResource(_cultureInfo, WeR.Infrastructure.Enums.Resources.ResourceLocalizedEntityTypesEnum.ReportRules, token, secondaryKey:_secondaryKey);
                case ResourceType.HistoryEvents:
                    {
                        var historyText = ResourceHelper.Instance.GetResource(_cultureInfo, WeR.Infrastructure.Enums.Resources.ResourceLocalizedEntityTypesEnum.HistoryEvents, token, secondaryKey: _secondaryKey);
                        // History events fall back to the SMS resources when their text is null,
                        // empty or whitespace.
                        return string.IsNullOrWhiteSpace(historyText) ? ResourceHelper.Instance.GetResource(_cultureInfo, WeR.Infrastructure.Enums.Resources.ResourceLocalizedEntityTypesEnum.SMS, token, secondaryKey: _secondaryKey) : historyText;
                    }
                default:
                    return null;
            }
        }
    }
}
