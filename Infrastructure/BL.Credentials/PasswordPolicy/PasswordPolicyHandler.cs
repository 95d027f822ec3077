using System.Text.RegularExpressions;
using WeR.Infrastructure.Interfaces.PasswordPolicy;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.SystemParameters;

namespace BL.Credentials.PasswordPolicy
{
    /// <summary>
    /// A new password must match the pattern of the system parameter PasswordPolicy/Pattern of the user's vendor (caller
    /// identifier: the vendor id), else of Default, else at least 8 characters with a letter and a digit.
    /// </summary>
    public class PasswordPolicyHandler : IPasswordPolicyHandler
    {
        private const string CallerName = "PasswordPolicy";
        private const string DefaultPattern = @"^(?=.*[A-Za-z])(?=.*\d).{8,}$";
        private readonly ISystemParametersManager _systemParametersManager;

        public PasswordPolicyHandler(ISystemParametersManager systemParametersManager)
        {
            _systemParametersManager = systemParametersManager;
        }

        public bool Validate(IBaseAdlUser user, string newPassword)
        {
            if (!_systemParametersManager.Get(new SystemParameterKey("Pattern", CallerName, user.VendorId.ToString()), out string pattern))
            {
                _systemParametersManager.Get(new SystemParameterKey("Pattern", CallerName), out pattern, DefaultPattern);
            }
            return newPassword != null && Regex.IsMatch(newPassword, pattern);
        }
    }
}
