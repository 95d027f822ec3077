using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace BL.Notifications.AlertNotificationMessages
{
    /// <summary>
    /// Base class for retryable objects
    /// </summary>
    public abstract class RetryableObject : IDisposable
    {
        #region protected members

        /// <summary>
        /// The disposed
        /// </summary>
        protected bool disposed;
        #endregion

        #region private members

        /// <summary>
        /// Todos los completed del RetryObject
        /// </summary>
        event EventHandler<RetriesCompletedEventArgs> _RetriesCompleted;

        /// <summary>
        /// The _ms_interval
        /// </summary>
        private int _ms_interval;

        /// <summary>
        /// The _num_attempts
        /// </summary>
        private int _num_attempts;

        #endregion

        #region constructor's region
        /// <summary>
        /// Initializes a new instance of the <see cref="RetryableObject" /> class.
        /// </summary>
        public RetryableObject()
            : this(5000, 5)
        { }

        /// <summary>
        /// The _retries list
        /// </summary>
        private ConcurrentQueue<RetryObject> _retriesList = new ConcurrentQueue<RetryObject>();

        /// <summary>
        /// The _retries cancellation token
        /// </summary>
        private CancellationTokenSource _retriesCancellationToken;
        /// <summary>
        /// The _main
        /// </summary>
        private Task _main;
        /// <summary>
        /// Initializes a new instance of the <see cref="RetryableObject" /> class.
        /// </summary>
        /// <param name="intervalMs">Intervalo de reintento en Milisegundos</param>
        /// <param name="numAttemps">Numero de intentos</param>
        public RetryableObject(int intervalMs, int numAttemps)
        {
            // The task is created here but not started; StartRetryProcess starts it. Because the
            // token is passed in, cancelling before StartRetryProcess leaves the task Canceled,
            // and it is then never started.
            this.Interval = intervalMs;
            this.Attempts = numAttemps;
            _retriesCancellationToken = new CancellationTokenSource();
            // LongRunning gives the loop its own thread, since the loop blocks in WaitOne between
            // passes.
            _main = new Task(() =>
                {
                    this.DoRetries(); //Sale al presionar el Token
                }, this._retriesCancellationToken.Token,
                TaskCreationOptions.LongRunning);
        }


        /// <summary>
        /// Raised for each object whose retries have all failed.
        /// </summary>
        public event EventHandler<RetriesCompletedEventArgs> RetriesCompleted
        {
            add { _RetriesCompleted += value; }
            remove { _RetriesCompleted -= value; }
        }

        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        /// <value>The interval.</value>
        public int Interval
        {
            get { return _ms_interval; }
            set { _ms_interval = value; }
        }

        /// <summary>
        /// Gets or sets the attempts.
        /// </summary>
        /// <value>The attempts.</value>
        public int Attempts
        {
            get { return _num_attempts; }
            set { _num_attempts = value; }
        }
        #endregion

        #region IDisposable implementation region

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // disposed is set in finally, so a repeated Dispose returns here even if the first
            // call threw.
            if (disposed)
                return;

            try
            {
                _retriesCancellationToken.CancelAfter(1000);
                _retriesCancellationToken.Dispose();
            }
            finally
            {
                disposed = true;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Gets a value indicating whether [retries list is empty].
        /// </summary>
        /// <value><c>true</c> if [retries list is empty]; otherwise, <c>false</c>.</value>
        public bool RetriesListIsEmpty
        {
            get { return _retriesList.IsEmpty; }
        }

        /// <summary>
        /// Inicia el proceso de Retries.
        /// </summary>
        public void StartRetryProcess()
        {
            // Only a task still in the Created state is started. Repeated calls, and calls after
            // the task ran or was cancelled, do nothing.
            if (_main.Status == TaskStatus.Created)
                _main.Start();
        }
        /// <summary>
        /// Detiene el proceso de retries: Estado final
        /// </summary>
        public void StopRetryProcess()
        {
            // Cancellation takes effect after one second. The loop then wakes from its wait and
            // exits at the next condition check.
            _retriesCancellationToken.CancelAfter(1000);
        }
        /// <summary>
        /// Adds the failed object to queue.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddFailedObjectToQueue(object item)
        {
            // RetriesLeft copies Attempts at enqueue time, so changing Attempts later does not
            // affect items already queued.
            RetryObject o = new RetryObject();
            o.ObjectToRetry = item;
            o.RetriesLeft = Attempts;

            _retriesList.Enqueue(o);
        }

        /// <summary>
        /// Ejecuta los retries pendientes.
        /// </summary>
        private void DoRetries()
        {
            // Each pass drains the shared queue into a local queue of items that still have
            // retries, and puts them back only after the pass. An item is therefore tried at most
            // once per pass, though items added by other threads during the pass may still be
            // picked up in it.
            RetryObject item;
            while (!this.disposed && 
                !_retriesCancellationToken.Token.IsCancellationRequested)
            {                
                ConcurrentQueue<RetryObject> retriesLeft = 
                    new ConcurrentQueue<RetryObject>();
                while (!_retriesList.IsEmpty)
                {
                    // With Attempts = 5 an item gets five tries; after the fifth failure
                    // RetriesLeft is 0 and RetriesCompleted fires. An Attempts of 0 or less still
                    // gives one try, because the check comes after the decrement.
                    if (_retriesList.TryDequeue(out item))
                    {
                        // decrement the number of retries for the object
                        item.RetriesLeft--;
                        // do retry
                        if (!RetryProcess(item))
                        // if retry returns false, the retry wasnt success so it will added to
                        // the queue for another try
                        {
                            // if the retries left is more than 0, it will add it to the queue
                            // for future attempts
                            if (item.RetriesLeft > 0)
                            {
                                retriesLeft.Enqueue(item); 
                            }
                            else if (_RetriesCompleted != null)
                            {
                                // Handlers run on the retry task's thread and receive the original
                                // item, not the RetryObject wrapper.
                                _RetriesCompleted(this, 
                                    new RetriesCompletedEventArgs(item.ObjectToRetry));
                            }
                        }
                    }
                }
                // leave the retries left to the queue
                while (retriesLeft.TryDequeue(out item))
                    _retriesList.Enqueue(item);
                // wait for newer retries for the next time
                CancellationToken ct = this._retriesCancellationToken.Token;
                // Waits Interval ms between passes but returns early once the token is cancelled,
                // so shutdown does not wait a full interval.
                ct.WaitHandle.WaitOne(this.Interval);
            }
        }

        /// <summary>
        /// Retry process action/function
        /// </summary>
        /// <param name="retryObject">The retry object.</param>
        /// <returns><c>true</c> if the retry succeeded; otherwise, <c>false</c>.</returns>
        public abstract bool RetryProcess(RetryObject retryObject);

        #endregion
    }
}
