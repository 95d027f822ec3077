using System;
using System.Security.Cryptography;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Helpers;
using WeR.Infrastructure.Interfaces.TempToken;

namespace BL.Settings.TempToken
{
    /// <summary>
    /// Makes temporary tokens: the token type registered for <typeparamref name="TTempToken"/>; a reset-password token gets
    /// a random token (64 hexadecimal digits) issued at the database's time.
    /// </summary>
    public class TempTokenHandler : ITempTokenHandler
    {
        private readonly IDateTimeProviderDataAccess _dateTimeProviderDataAccess;

        public TempTokenHandler(IDateTimeProviderDataAccess dateTimeProviderDataAccess)
        {
            _dateTimeProviderDataAccess = dateTimeProviderDataAccess;
        }

        public TTempToken CreateTempToken<TTempToken>(object tokenCreationParameters)
        {
            var token = IocManager.Instance.Resolve<TTempToken>();
            if (token is IUserResetPasswordToken resetPasswordToken)
            {
                resetPasswordToken.Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
                resetPasswordToken.IssueTime = _dateTimeProviderDataAccess.GetDbUtcTime();
            }
            return token;
        }
    }
}
