using System.Timers;

namespace WeR.Infrastructure.TimerUtils
{
    /// <summary>
    /// A timer that raises <see cref="Elapsed"/> every interval once initialised.
    /// </summary>
    public interface ITimerComponent
    {
        event ElapsedEventHandler Elapsed;
        /// <summary>
        /// ResourceHelper passes milliseconds (minutes × 60000) and autoReset true.
        /// </summary>
        void Init(int interval, bool autoReset);
    }
}
