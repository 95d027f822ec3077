#region Using Directives

using System;
using WeR.Infrastructure.Interfaces.TempToken;
using WeR.Infrastructure.Interfaces.Users;

#endregion

namespace BL.Users.User;

/// <summary>
/// The phone registration temp token data of a user as it is stored in the session.
/// </summary>
[Serializable]
public class ZalderenPhoneRegistrationTempTokenSessionData : IZalderenPhoneRegistrationTempTokenSessionData
{
    #region Properties

    /// <summary>
    /// The user ID of the logged in user
    /// </summary>
    public int UserId { get; set; }

    /// <summary>
    /// The timestamp of when the Token was issued
    /// </summary>
    public DateTime IssueTime { get; set; }

    /// <summary>
    /// The Token string containing the Registration Data.
    /// </summary>
    public string Token { get; set; }

    /// <summary>
    /// Information about the Registration Attempt Data.
    /// </summary>
    public IPhoneNumberRegistrationAttemptData PhoneNumberRegistrationAttemptData { get; set; }

    #endregion
}
