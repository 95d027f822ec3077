using System;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Entites
{
    /// <summary>
    /// A panel as one of its users sees it: the user's roles on it and whether it is the user's default panel.
    /// </summary>
    public class UserPanelInfo
    {
        public int PanelId { get; set; }
        public bool IsDefault { get; set; }
        public DateTime? DeletedDate { get; set; }
        public DateTime? RegisterationDate { get; set; }
        public AdlUserRolesEnum Roles { get; set; }
    }
}
