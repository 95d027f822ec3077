using WeR.Infrastructure.Communication.Affiliated;

namespace WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated
{
    /// <summary>
    /// Talks to the affiliated alarm centre (the monitoring station): alarms and accounts.
    /// </summary>
    public interface IAffiliatedHandler
    {
        /// <summary>
        /// Sends an alarm (or, when <paramref name="isStBroadcast"/>, a static heartbeat broadcast) of the account
        /// <paramref name="csNumber"/> with the connection settings named <paramref name="affiliatedConfiguration"/>.
        /// </summary>
        bool SendAffiliatedAlarmApi(string affiliatedConfiguration, string csNumber, string message, bool isStBroadcast);

        bool IsAccountExist(string account);

        bool AccountCreate(AffiliatedAccountCreateRequestParameters parameters);

        bool ActivateAccount(string account);

        /// <summary>
        /// Tells the alarm centre a paired device's new mobile phone number; false when it refused or failed.
        /// </summary>
        bool UpdateMobilePhoneNumber(AffiliatedMobilePhoneNumberHandlerRequestParameters parameters);
    }
}
