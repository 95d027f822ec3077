using System.Collections.Generic;

namespace WeR.Infrastructure.States
{
    /// <summary>
    /// The state of a panel's system: its devices and users.
    /// </summary>
    public class State
    {
        public List<StateDevice> DevicesState { get; set; } = new List<StateDevice>();
        public List<StateUser> UsersState { get; set; } = new List<StateUser>();
    }
}
