using System;
using System.Timers;
using WeR.Infrastructure.TimerUtils;

namespace BL.Maintenance.Timer
{
    public class TimerComponent : ITimerComponent
    {
        public event ElapsedEventHandler Elapsed;
        public void Init(int interval, bool autoReset) => throw new NotImplementedException();
    }
}
