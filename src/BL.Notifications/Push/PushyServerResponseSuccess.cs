/*
 * Wraps a successful reply from the push server. The ParseResponseInternal override copies the
 * reply's "id" element into PushId, and ToString adds it after the base class's text.
 */
using Newtonsoft.Json.Linq;
using System.Text;
using WeR.Infrastructure.Extenders;

namespace BL.Notifications.Push
{
    internal class PushyServerResponseSuccess : PushyServerResponseBase
    {
        private string _pushId;

        public string PushId {
            [PseudoLongMethod]
            get {
                return _pushId;
            }

            [PseudoLongMethod]
            set {
                _pushId = value;
            }
        }

        [PseudoLongMethod]
        protected override PushyServerResponseTypesEnum GetResponseType()
        {
            // Gives Success as the type of this reply, so the base type can tell it apart from
            // PushyServerResponseError.
            return PushyServerResponseTypesEnum.Success;
        }

        [PseudoLongMethod]
        protected override void ParseResponseInternal(JObject responseJson)
        {
            PushId = responseJson.SafeReadValueFromElement("id");
        }

        [PseudoLongMethod]
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(base.ToString());
            // As in the error reply, each line ends in a newline, the last one included.
            sb.AppendLine(string.Format("Push Id: {0}", PushId));
            return sb.ToString();
        }
    }
}
