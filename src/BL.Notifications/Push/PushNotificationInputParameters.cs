/*
 * Holds the two parts of a push request, the recipient and the message, and fills both from the
 * IoC container when it is created so that callers receive container-provided implementations.
 * Both properties are plain settable fields, so either part can be replaced after construction.
 * ToString prints each part on its own line and returns an empty string if building that text
 * throws.
 */
using System.Text;
using WeR.Infrastructure.Interfaces.Notification;

using WeR.Infrastructure.Interfaces;
using WeR.Infrastructure.Infrastructure.Ioc;

using Newtonsoft.Json;
using LORRITOR.Zeus.Core.Model.Notification;

namespace BL.Notifications.Push
{
    public class PushNotificationInputParameters : IPushNotificationInputParameters
    {
        /// <summary>
        /// Both parts are resolved here, in the constructor, so a new instance carries whatever the
        /// container supplies for each interface rather than the null field defaults.
        /// </summary>
        public PushNotificationInputParameters()
        {
            //初始化自己的接口对象
            PushData = IocManager.Instance.Resolve<IPushNotificationRecipient>();
            Message = IocManager.Instance.Resolve<IPushNotificationInputMessage>();
        }
        #region IPushNotificationInputParameters 成员

        private IPushNotificationRecipient mPushData = null;
        //推送对象
        public IPushNotificationRecipient PushData
        {
            get
            {
                return mPushData;
            }
            set
            {
                mPushData = value;
            }
        }
        //推送消息
        private IPushNotificationInputMessage mMessage = null;
        public IPushNotificationInputMessage Message
        {
            get
            {
                return mMessage;
            }
            set
            {
                mMessage = value;
            }
        }
        /// <summary>
        /// 显示传递的参数
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            try
            {
                var lvResult = new StringBuilder();
                // The recipient's own ToString supplies the text; a null recipient prints as
                // "PushData: " because string.Format renders null as empty.
                lvResult.AppendLine(string.Format("PushData: {0}", this.PushData));
                lvResult.AppendLine(string.Format("Message: {0}", this.Message));
                return lvResult.ToString();
            }
            catch { }
            // Reached only when formatting throws, for example inside a part's ToString, so
            // callers get an empty string instead of an exception.
            return string.Empty;
        }
        #endregion
    }
}
