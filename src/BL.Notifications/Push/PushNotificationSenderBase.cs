/*
 * Gives push senders a shared base that loads a configuration, sends through a subclass and saves
 * feedback records in batches through the data-access object. Init must run first: it sets the
 * push type and application id through LoaderParameters and then loads Configuration. Send and
 * CheckFeedback hand the work to subclass hooks, which report outcomes through SetFeedbackResult.
 * Those outcomes are queued until FlushFeedbackResults saves them in groups of up to 100. Equality
 * and hashing use only the push type and application id.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Notification.Push;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Notifications.Push
{
    public abstract class PushNotificationSenderBase : IPushNotificationSender, IPushNotificationSenderIdentifier
    {
        /// <summary>
        /// Static, so one flag is shared by every instance of every subclass; while one flush runs,
        /// a flush call on any other sender returns at once.
        /// </summary>
        private static bool _isFlushFeedbackResultRunning;
        /// <summary>
        /// A stack, so queued feedback is popped newest first within each batch.
        /// </summary>
        private readonly ConcurrentStack<IPushNotificationFeedbackData> _feedbackCollection = new();
        protected readonly IPushNotificationResponseHandler NotificationResponseHandler;
        protected IPushNotificationConfiguration Configuration;

        private const int FeedbackResultsDataBulkSize = 100;

        private PushNotificationConfigurationLoaderParameters _loaderParameters;
        protected PushNotificationConfigurationLoaderParameters LoaderParameters
        {
            get => _loaderParameters;
            set
            {
                // Setting this also copies PushType and ApplicationId, which Equals and
                // GetHashCode rely on.
                _loaderParameters = value;
                PushType = _loaderParameters.PushType;
                ApplicationId = _loaderParameters.ApplicationId;
            }
        }

        private readonly IPushNotificationDataAccess _pushNotificationDataAccess;

        protected PushNotificationSenderBase(IPushNotificationDataAccess pushNotificationDataAccess,
            IPushNotificationResponseHandler notificationResponseHandler)
        {
            _pushNotificationDataAccess = pushNotificationDataAccess;
            NotificationResponseHandler = notificationResponseHandler;
        }

        public void Init(PushNotificationConfigurationLoaderParameters loaderParameters)
        {
            // Parameters are assigned before loading, so an override of SetConfiguration can
            // already read PushType and ApplicationId.
            LoaderParameters = loaderParameters;
            SetConfiguration(loaderParameters);
        }

        protected virtual void SetConfiguration(PushNotificationConfigurationLoaderParameters loaderParameters)
        {
            Configuration = _pushNotificationDataAccess.LoadConfiguration(loaderParameters);
        }
        
     
        
        [BaseMethodAspect]
        public IPushNotificationResult Send(IPushNotificationInputParameters input,
            PushNotificationSendingOperatingInstucationsDto operatingInstucations = null)
        {
            // A null argument means the defaults from GetDefault are used.
            if (operatingInstucations == null)
            {
                operatingInstucations = PushNotificationSendingOperatingInstucationsDto.GetDefault();
            }

            var result = SendInternal(input, operatingInstucations);

            // Flushing after SendInternal saves feedback queued during this send in the same call;
            // with HandleFeedback false it stays queued for a later flush.
            if (operatingInstucations.HandleFeedback)
            {
                FlushFeedbackResults();
            }

            return result;
        }

        protected abstract IPushNotificationResult SendInternal(IPushNotificationInputParameters input,
            PushNotificationSendingOperatingInstucationsDto operatingInstucations);

        protected void LogPushMessage(IPushNotificationInputParameters input, string pushData)
        {
            try
            {
                // The message is built only in debug mode, and any exception is swallowed so
                // logging cannot interrupt sending.
                if (Logger.DefaultLoggerDebugMode)
                {
                    var sb = new StringBuilder();
                    sb.AppendLine($"Input: {input}");
                    sb.AppendLine($"Push: {pushData}");
                    Logger.Debug("LogPushMessage", sb.ToString());
                }
            }
            catch
            {
            }
        }

         protected Logger Logger = new Logger(typeof (PushNotificationSenderBase), WeRLogicalUnit.Notification);
        

        public void CheckFeedback(IPushFeedbackInputParameters input)
        {
            // Feedback queued by CheckFeedbackInternal is saved by the flush that follows.
            CheckFeedbackInternal(input);
            FlushFeedbackResults();
        }

        /// <summary>
        /// Empty by default, so subclasses with no feedback source need not override it.
        /// </summary>
        protected virtual void CheckFeedbackInternal(IPushFeedbackInputParameters input)
        {
        }

        protected void SetFeedbackResult(IPushNotificationFeedbackData feedbackData)
        {
            _feedbackCollection.Push(feedbackData);
        }

        protected void FlushFeedbackResults()
        {
            if (_isFlushFeedbackResultRunning)
            {
                return;
            }

            try
            {
                _isFlushFeedbackResultRunning = true;
                // The loop runs until the stack is empty, so items pushed while a flush is in
                // progress are drained too.
                while (!_feedbackCollection.IsEmpty)
                {
                    var dataArray = new IPushNotificationFeedbackData[FeedbackResultsDataBulkSize];
                    // TryPopRange fills the array from index 0; with 250 queued items the batches
                    // hold 100, 100 and 50.
                    var poppedCount = _feedbackCollection.TryPopRange(dataArray);
                    if (poppedCount > 0)
                    {
                        // Trims the last batch, for example to 50, so no empty slots reach
                        // AddMultiple.
                        Array.Resize(ref dataArray, poppedCount);
                        // A new bulk object is resolved from the container for each batch.
                        var feedbackDataBulk = IocManager.Instance.Resolve<IPushNotificationFeedbackDataBulk>();
                        feedbackDataBulk.AddMultiple(dataArray);
                        _pushNotificationDataAccess.SetPushNotificationFeedback(feedbackDataBulk);
                    }
                }
            }
            finally
            {
                // Reset in finally, so an exception while saving does not leave the flag set.
                _isFlushFeedbackResultRunning = false;
            }
        }
        
        
        #region Push Logging

        protected void LogPushNotification()
        {
           
        }
        #endregion

        private PushTypes _pushType;
        private string _applicationId;

        #region IPushNotificationSenderIdentifier

        /// <summary>
        /// Two senders match when both PushType and ApplicationId are equal; the string comparison
        /// is ordinal, and two null ids count as equal.
        /// </summary>
        private bool Equals(IPushNotificationSenderIdentifier other)
        {
            if (other == null)
            {
                return false;
            }

            if (PushType == other.PushType)
            {
                return ApplicationId == other.ApplicationId;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Any object that does not implement IPushNotificationSenderIdentifier becomes null
            // here and compares unequal.
            return Equals(obj as IPushNotificationSenderIdentifier);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by 397 before the XOR mixes the two fields, and unchecked lets the
                // product wrap on overflow; a null ApplicationId adds 0.
                return (PushType.GetHashCode() * 397) ^ (ApplicationId != null ? ApplicationId.GetHashCode() : 0);
            }
        }

        #endregion IPushNotificationSenderIdentifier

        #region IPushNotificationSenderIdentifier Implementation
        /// <summary>
        /// Set by the LoaderParameters setter during Init, but also writable here, which changes
        /// the sender's equality and hash.
        /// </summary>
        public PushTypes PushType { get => _pushType; set => _pushType = value; }
        public string ApplicationId { get => _applicationId; set => _applicationId = value; }
        #endregion
    }
}
