/*
 * Unit tests of the policy acceptance collections and their additional-data classes, with no
 * container or database. Both collections keep one entry for each policy type: adding a second
 * entry of a type replaces the first. A typed Get returns null when the stored entry does not
 * implement the asked interface. Mobile-application data writes itself to a parameter collection,
 * loads back from it, and matches only parameters with the same identifier. Default data has no
 * parameters and matches any collection.
 */
using BL.Users.Eula;
using BL.Users.PoliciesAcceptance;
using WeR.Infrastructure.Interfaces.Eula;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;
using Xunit;

namespace Adl.Tests.Users
{
    public class PoliciesAcceptanceTests
    {
        [Fact]
        public void Acceptance_data_keeps_one_acceptance_a_policy_type_the_last_one_added()
        {
            // The second EULA is added after the cookies entry, so replacing it must not depend on
            // being the last one stored.
            var data = new PoliciesAcceptanceData();
            var firstEula = new EulaAcceptanceData { Version = "1" };
            var secondEula = new EulaAcceptanceData { Version = "2" };
            var cookies = new CookiesAcceptanceData();

            data.AddOrUpdate(firstEula);
            data.AddOrUpdate(cookies);
            data.AddOrUpdate(secondEula);

            // The two EULA entries collapse into one, leaving EULA and cookies.
            Assert.Equal(2, data.Count);
            // The stored entry is the very object added last, not a copy.
            Assert.Same(secondEula, data.Get<IPolicyAcceptanceDataBase>(PoliciesAcceptanceTypesEnum.Eula));
            Assert.Same(cookies, data.Get<ICookiesAcceptanceData>(PoliciesAcceptanceTypesEnum.CookiesPolicyAcceptance));
            // A cookies acceptance created without a version has an empty string, not null.
            Assert.Equal(string.Empty, cookies.Version);
            // The EULA entry exists but is not a cookies acceptance, so the typed lookup yields
            // null instead of throwing.
            Assert.Null(data.Get<ICookiesAcceptanceData>(PoliciesAcceptanceTypesEnum.Eula));
            // Both enum names find the same cookies entry.
            Assert.Same(cookies, data.Get<IPolicyAcceptanceDataBase>(PoliciesAcceptanceTypesEnum.Cookies)); // one policy, two names
        }

        [Fact]
        public void History_records_keep_one_record_a_policy_type_the_last_one_added()
        {
            var records = new UserPoliciesAcceptanceHistoryRecords();
            var oldEula = new UserEulaHistoryRecord { Version = "1" };
            var newEula = new UserEulaHistoryRecord { Version = "2" };
            var cookies = new UserCookiesHistoryRecord();

            records.AddOrUpdate(oldEula);
            records.AddOrUpdate(cookies);
            records.AddOrUpdate(newEula);

            Assert.Equal(2, records.Count);
            // The history collection follows the same rule: the newer EULA record replaces the
            // older one.
            Assert.Same(newEula, records.Get<IUserEulaHistoryRecord>(PoliciesAcceptanceTypesEnum.Eula));
            Assert.Same(cookies, records.Get<IUserCookiesHistoryRecord>(PoliciesAcceptanceTypesEnum.Cookies));
            // Asking for a EULA record under the cookies type returns null.
            Assert.Null(records.Get<IUserEulaHistoryRecord>(PoliciesAcceptanceTypesEnum.Cookies));
        }

        [Fact]
        public void Mobile_application_data_round_trips_through_its_parameters_and_matches_only_the_same_application()
        {
            var accepted = new PolicyAcceptanceDataAdditionalDataMobileApplication { MobileApplicationIdentifier = "app-1" };
            // The identifier is written into a parameter collection, and a fresh object loads it
            // back.
            var parameters = accepted.ToPolicyAcceptanceDtoCollection();
            var loaded = new PolicyAcceptanceDataAdditionalDataMobileApplication();
            loaded.LoadFrom(parameters);

            Assert.Equal("app-1", loaded.MobileApplicationIdentifier);
            // Loading sets the client type to MobileApplication along with the identifier.
            Assert.Equal(PolicyClientAcceptanceTypesEnum.MobileApplication, loaded.AcceptanceClientType);
            Assert.True(accepted.CheckIsParametersMatch(parameters));
            // A different identifier, or an empty collection, does not match.
            Assert.False(new PolicyAcceptanceDataAdditionalDataMobileApplication { MobileApplicationIdentifier = "app-2" }.CheckIsParametersMatch(parameters));
            Assert.False(accepted.CheckIsParametersMatch(new PolicyAcceptanceDataAdditionalDataParameterDtoCollection()));
        }

        [Fact]
        public void Default_client_data_has_no_parameters_and_matches_any()
        {
            var data = new PolicyAcceptanceDataAdditionalDataDefault();

            // Default data writes no parameters, yet matches both an empty collection and a mobile
            // application's.
            Assert.Empty(data.ToPolicyAcceptanceDtoCollection());
            Assert.True(data.CheckIsParametersMatch(new PolicyAcceptanceDataAdditionalDataParameterDtoCollection()));
            Assert.True(data.CheckIsParametersMatch(new PolicyAcceptanceDataAdditionalDataMobileApplication { MobileApplicationIdentifier = "app-1" }.ToPolicyAcceptanceDtoCollection()));
        }
    }
}
