/*
 * Parses a raw JSON reply from the push server into an error or a success object, picking the
 * subtype by whether the top-level object has an "error" property. ParseResponse creates the
 * subtype, lets it read its own fields, stores the raw text and then calls ValidateValues, so
 * subclasses can check values after they have been parsed.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BL.Notifications.Push
{
    internal abstract class PushyServerResponseBase
    {
        private string _originalResponse;

        public string OriginalResponse
        {
            get
            {
                return _originalResponse;
            }
            private set
            {
                _originalResponse = value;
            }
        }

        /// <summary>
        /// Not stored: each read asks the subclass again through GetResponseType.
        /// </summary>
        public PushyServerResponseTypesEnum ResponseType
        {
            get
            {
                return GetResponseType();
            }
        }

        protected abstract PushyServerResponseTypesEnum GetResponseType();

        protected virtual void ValidateValues()
        {
        }

        public static PushyServerResponseBase ParseResponse(string responseString)
        {
            // JObject.Parse throws on text that is not a JSON object, such as an array or empty
            // input, and that exception reaches the caller.
            JObject responseJson = JObject.Parse(responseString);
            PushyServerResponseBase result;

            // The indexer returns null for a missing property, so any object without "error", even
            // {}, is parsed as a success.
            if (responseJson["error"] != null)
            {
                var parsedResponse = new PushyServerResponseError();
                parsedResponse.ParseResponseInternal(responseJson);
                result = parsedResponse;
            }
            else
            {
                var parsedResponse = new PushyServerResponseSuccess();
                parsedResponse.ParseResponseInternal(responseJson);
                result = parsedResponse;
            }

            // Set after ParseResponseInternal but before ValidateValues, so validation can already
            // see the raw text.
            result.OriginalResponse = responseString;
            result.ValidateValues();

            return result;
        }

        public override string ToString()
        {
            string result;

            var resultBuilder = new StringBuilder();

            resultBuilder.AppendLine($"Original Response: {OriginalResponse}");
            resultBuilder.AppendLine($"Response Type: {ResponseType}");
            result = resultBuilder.ToString();

            return result;
        }

        protected abstract void ParseResponseInternal(JObject responseJson);
    }
}
