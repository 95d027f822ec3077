using System;
using WeR.Infrastructure.Communication.Affiliated;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    public class AffiliatedHandler : IAffiliatedHandler
    {
        public bool SendAffiliatedAlarmApi(string affiliatedConfiguration, string csNumber, string message, bool isStBroadcast) => throw new NotImplementedException();
        public bool IsAccountExist(string account) => throw new NotImplementedException();
        public bool AccountCreate(AffiliatedAccountCreateRequestParameters parameters) => throw new NotImplementedException();
        public bool ActivateAccount(string account) => throw new NotImplementedException();
        public bool UpdateMobilePhoneNumber(AffiliatedMobilePhoneNumberHandlerRequestParameters parameters) => throw new NotImplementedException();
    }
}
