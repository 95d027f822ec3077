using System;

namespace WeR.Infrastructure.States
{
    /// <summary>
    /// A user in a panel's state.
    /// </summary>
    public class StateUser
    {
        public DateTime? DeletedTime { get; set; }
    }
}
