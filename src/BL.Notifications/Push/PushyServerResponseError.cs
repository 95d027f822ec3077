/*
 * Wraps an error reply from the push server. The ParseResponseInternal override of
 * PushyServerResponseBase copies the reply's "error" element into ErrorDesciption, and ToString
 * adds that text after the base class's text.
 */
using Newtonsoft.Json.Linq;
using System.Text;
using WeR.Infrastructure.Extenders;

namespace BL.Notifications.Push
{
    internal class PushyServerResponseError : PushyServerResponseBase
    {
        private string _errorDesciption;

        public string ErrorDesciption {
            [PseudoLongMethod]
            get {
                return _errorDesciption;
            }

            [PseudoLongMethod]
            set {
                _errorDesciption = value;
            }
        }

        [PseudoLongMethod]
        protected override PushyServerResponseTypesEnum GetResponseType()
        {
            // Gives Error as the type of this reply, so the base type can tell it apart from
            // PushyServerResponseSuccess.
            return PushyServerResponseTypesEnum.Error;
        }

        [PseudoLongMethod]
        protected override void ParseResponseInternal(JObject responseJson)
        {
            ErrorDesciption = responseJson.SafeReadValueFromElement("error");
        }

        [PseudoLongMethod]
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(base.ToString());
            // AppendLine ends each part with a line break, so the error line comes after the base
            // text and the result ends in a newline.
            sb.AppendLine(string.Format("Error Desciption: {0}", ErrorDesciption));
            return sb.ToString();
        }
    }
}
