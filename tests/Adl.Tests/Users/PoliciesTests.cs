/*
 * Two container-backed tests against the test database. The first records a caregiver's EULA and
 * cookies acceptances through the users handler and reads back the stored rows. It then withdraws
 * each policy once, checking that a second withdrawal finds nothing. The second sets the super
 * admin's mailbox, language and alert-type whitelist as system parameters. It then checks which
 * alerts the super admin mail-recipients extension sends mail for.
 */
using System.Linq;
using Adl.Tests.Infrastructure;
using BL.Settings.Adl.Alerts.CloseEvents;
using BL.Users.Eula;
using BL.Users.PoliciesAcceptance;
using WeR.DataAccess;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;
using WeR.Infrastructure.Interfaces.Users;
using Xunit;

namespace Adl.Tests.Users
{
    /// <summary>
    /// Shares IocManager.Instance and the database with the other collection members, so these
    /// tests run one at a time.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class PoliciesTests
    {
        [Fact]
        public void A_users_policy_acceptances_are_recorded_and_withdrawn_once()
        {
            AccountTests.Vendor();
            // The user is inserted directly, with no account, since policy acceptance needs only
            // the user row.
            TestDatabase.Execute("INSERT INTO Users (UserId, UserName, Role, VendorId) VALUES (7, 'bob', 'CareGiver', 1)");
            var users = IocManager.Instance.Resolve<IUsersHandler>();
            var bob = users.GetUser(7);
            var accepted = new PoliciesAcceptanceData();
            accepted.AddOrUpdate(new EulaAcceptanceData { User = bob, Version = "1", AdditionalData = new PolicyAcceptanceDataAdditionalDataMobileApplication { MobileApplicationIdentifier = "app-1" } });
            accepted.AddOrUpdate(new CookiesAcceptanceData { User = bob });

            // One row is stored for each policy type in the collection.
            users.AcceptPolicies(accepted);

            // The cookies row has an empty version and no additional data, hence the run of
            // spaces. The EULA's mobile-application identifier is stored as a JSON list of
            // key/value pairs, with key 0.
            Assert.Equal("Cookies   | Eula 1 [{\"Key\":0,\"Value\":\"app-1\"}]",
                SqlDataAccess.Scalar<string>("SELECT string_agg(PolicyType || ' ' || Version || ' ' || COALESCE(AdditionalData, ''), ' | ' ORDER BY PolicyType) FROM UserPolicyAcceptances WHERE UserId = 7"));
            var withdrawal = new PoliciesInvalidateData { new PolicyInvalidateData { UserId = 7, PolicyType = PoliciesAcceptanceTypesEnum.Eula } };
            // Withdrawing returns the withdrawn acceptance, with the version that was recorded.
            var withdrawn = Assert.Single(users.InvalidatePolicies(withdrawal));
            Assert.Equal((7, PoliciesAcceptanceTypesEnum.Eula, "1"), (withdrawn.UserId, withdrawn.PolicyType, withdrawn.Version));
            // The same withdrawal a second time finds nothing and returns an empty result.
            Assert.Empty(users.InvalidatePolicies(withdrawal));
            // the cookies policy withdrawn by the name its history record gives it
            var cookies = new PoliciesInvalidateData { new PolicyInvalidateData { UserId = 7, PolicyType = new UserCookiesHistoryRecord().PoliciesAcceptanceType } };
            // The withdrawn cookies acceptance comes back under the CookiesPolicyAcceptance name.
            Assert.Equal(PoliciesAcceptanceTypesEnum.CookiesPolicyAcceptance, Assert.Single(users.InvalidatePolicies(cookies)).PolicyType);
        }

        [Fact]
        public void The_super_admin_is_mailed_the_alerts_of_the_logical_event_groups_whitelisted_for_him()
        {
            // Only the container and the super admin parameters are needed; no vendor is seeded.
            Container.Build();
            // The whitelist names two alert types and one unknown name.
            TestDatabase.Execute("INSERT INTO SystemParameters VALUES ('SuperAdmin', 'Default', 'ToMailBox', 'admin@care.example'), ('SuperAdmin', 'Default', 'LanguageId', '2'), " +
                "('SuperAdmin', 'Default', 'AlertTypesWhiteList', '{\"allowAlertTypes\": [\"PrescriptionReadyForCollection\", \"CoronavirusTestResult\", \"NoSuchType\"]}')");
            // The extension is resolved by name from the container.
            var recipients = IocManager.Instance.Resolve<IMailRecipientsExtension>("SuperAdminMailRecipientsExtension");
            // Wraps one EHCP event in an alert message, as the extension receives it.
            AlertMsg Alert(EHCP_EVENT ehcpEvent) => new AlertMsg { SpecificEvent = new EHCP_EVENT_MESSAGE { ehcpEvent = ehcpEvent } };

            var ready = recipients.GetMailRecipients(3, E_AlertType.None, Alert(EHCP_EVENT.GP_MEDICATION_AVAILABLE));

            // Recipients are grouped by the configured language id, "2", each group holding the
            // configured mailbox.
            Assert.Equal(new[] { "admin@care.example" }, Assert.Single(ready, o => o.Key == "2").Value);
            // Events whose groups are not whitelisted yield no recipients.
            Assert.Empty(recipients.GetMailRecipients(3, E_AlertType.None, Alert(EHCP_EVENT.ADL_GP_APPOINTMENT_DNA)));
            Assert.Empty(recipients.GetMailRecipients(3, E_AlertType.None, Alert(EHCP_EVENT.ADL_BOOK_TEST)));
            // an event of no group, and no alert at all, fall to logical event 13: the coronavirus test results
            Assert.Single(recipients.GetMailRecipients(3, E_AlertType.None, Alert(EHCP_EVENT.RULES_ALERT)));
            Assert.Single(recipients.GetMailRecipients(3, E_AlertType.None, null));
        }
    }
}
