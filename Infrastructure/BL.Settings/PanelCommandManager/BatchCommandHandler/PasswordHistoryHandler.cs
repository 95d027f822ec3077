/*
 * Checks a proposed password against the user's stored history. Validate reads the number of
 * generations, hashes the new password with the token handler and asks the user data access for
 * that many past entries; any match rejects the password. All three dependencies come through the
 * constructor, so each must be supplied before Validate can run.
 */
using System;
using System.Linq;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.PasswordPolicy;
using WeR.Infrastructure.Interfaces.Security;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.SystemParameters;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    /// <summary>
    /// A new password must not be one of the user's last passwords: as many as the system parameter
    /// PasswordPolicy/Default/HistoryGenerations says (3 when unset).
    /// </summary>
    public class PasswordHistoryHandler : IPasswordHistoryHandler
    {
        private readonly IADLUserDataAccess _adlUserDataAccess;
        private readonly ISecurityTokenHandler _securityTokenHandler;
        private readonly ISystemParametersManager _systemParametersManager;

        public PasswordHistoryHandler(IADLUserDataAccess adlUserDataAccess, ISecurityTokenHandler securityTokenHandler, ISystemParametersManager systemParametersManager)
        {
            _adlUserDataAccess = adlUserDataAccess;
            _securityTokenHandler = securityTokenHandler;
            _systemParametersManager = systemParametersManager;
        }

        public bool Validate(IBaseAdlUser user, string newPassword)
        {
            _systemParametersManager.Get(new SystemParameterKey("HistoryGenerations", "PasswordPolicy"), out int generations, 3);
            var encrypted = _securityTokenHandler.EncryptPassword(newPassword);
            // Case is ignored, so a history entry in lowercase hex still matches the uppercase hex
            // that Convert.ToHexString produces. The method returns true only when there is no
            // match, meaning the password may be used.
            return !_adlUserDataAccess.GetPasswordHistory(user.UserId, generations).Contains(encrypted, StringComparer.InvariantCultureIgnoreCase);
        }
    }
}
