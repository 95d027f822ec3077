/*
 * Decides whether a user's new password is acceptable by running a history check and then a policy
 * check, both delegated to injected handlers. Users in the Admin role skip both checks and always
 * get Success.
 */
using WeR.Infrastructure.Interfaces;
using WeR.Infrastructure.Interfaces.PasswordPolicy;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.JsonEntities;
using PostSharp;
using PostSharp.Aspects;

namespace BL.Users;

public class UserPasswordHandler : IUserPasswordHandler
{
    private readonly IPasswordHistoryHandler _passwordHistoryHandler;
    private readonly IPasswordPolicyHandler _passwordPolicyHandler;

    public UserPasswordHandler(IPasswordHistoryHandler passwordHistoryHandler, IPasswordPolicyHandler passwordPolicyHandler)
    {
        _passwordHistoryHandler = passwordHistoryHandler;
        _passwordPolicyHandler = passwordPolicyHandler;
    }

    public ResponseCode CheckUserPasswordValid(IBaseAdlUser user, string newPassword)
    {
        if(user.Role != AdlUserRolesEnum.Admin)
        {
            // History is checked before policy, so a password that is both reused and against
            // policy reports PasswordAlreadyExistInHistory and the policy handler is never called.
            if(!_passwordHistoryHandler.Validate(user, newPassword))
            {
                return ResponseCode.PasswordAlreadyExistInHistory;
            }

            if(!_passwordPolicyHandler.Validate(user, newPassword))
            {
                return ResponseCode.PasswordPolicyFailed;
            }
        }
        return ResponseCode.Success;
    }
}
