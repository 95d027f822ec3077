using System;
using WeR.Infrastructure.Interfaces.PasswordPolicy;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    public class PasswordHistoryHandler : IPasswordHistoryHandler
    {
        public bool Validate(IBaseAdlUser user, string newPassword) => throw new NotImplementedException();
    }
}
