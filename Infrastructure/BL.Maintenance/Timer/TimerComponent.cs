using System.Timers;
using WeR.Infrastructure.TimerUtils;

namespace BL.Maintenance.Timer
{
    /// <summary>
    /// A System.Timers.Timer that raises <see cref="Elapsed"/> every interval (milliseconds) from Init on.
    /// </summary>
    public class TimerComponent : ITimerComponent
    {
        private System.Timers.Timer _timer;

        public event ElapsedEventHandler Elapsed;

        public void Init(int interval, bool autoReset)
        {
            _timer?.Dispose();
            _timer = new System.Timers.Timer(interval) { AutoReset = autoReset };
            _timer.Elapsed += (sender, e) => Elapsed?.Invoke(this, e);
            _timer.Start();
        }
    }
}
