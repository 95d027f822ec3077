using System;
using WeR.Infrastructure.Interfaces.PasswordPolicy;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Credentials.PasswordPolicy
{
    public class PasswordPolicyHandler : IPasswordPolicyHandler
    {
        public bool Validate(IBaseAdlUser user, string newPassword) => throw new NotImplementedException();
    }
}
