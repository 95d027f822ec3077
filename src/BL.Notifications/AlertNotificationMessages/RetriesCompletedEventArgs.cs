/*
 * Event data that carries one object reference, objectFailed, given to the constructor.
 */
using System;

namespace BL.Notifications.AlertNotificationMessages
{
    public class RetriesCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Public and writable, so handlers may reassign it.
        /// </summary>
        public object objectFailed;
        public RetriesCompletedEventArgs(object objectFailed)
        {
            this.objectFailed = objectFailed;
        }
    }
}
