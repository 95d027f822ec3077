/*
 * Checks where ISystemParametersManager takes a value from. A variable named Group__Default__Key
 * comes first, then the SystemParameters row for the Default identifier, and the caller's default
 * when neither exists.
 */
using System;
using System.Linq;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.SystemParameters;
using Xunit;

namespace Adl.Tests.Infrastructure
{
    [Collection("IocManager.Instance")]
    public class SystemParametersTests
    {
        [Fact]
        public void A_parameter_is_read_from_its_row_the_environment_standing_before_it_and_the_default_where_neither_has_it()
        {
            Container.Build();
            // There are two Mail rows under Default and one under Other, whose SmtpPort 25 must
            // not be read.
            TestDatabase.Execute("INSERT INTO SystemParameters VALUES ('Mail', 'Default', 'SmtpPort', '2525'), ('Mail', 'Default', 'SmtpServer', 'mail.local'), ('Mail', 'Other', 'SmtpPort', '25')");
            var parameters = IocManager.Instance.Resolve<ISystemParametersManager>();

            Assert.True(parameters.Get(new SystemParameterKey("SmtpPort", "Mail"), out int port, 1));
            Assert.Equal(2525, port);
            // With no row and no variable, Get returns false and hands back the given default,
            // true.
            Assert.False(parameters.Get(new SystemParameterKey("EnableSsl", "Mail"), out bool ssl, true));
            Assert.True(ssl);

            Environment.SetEnvironmentVariable("Mail__Default__SmtpServer", "127.0.0.1");
            try
            {
                // A null key loads the whole Mail group: SmtpPort comes from the Default row and
                // SmtpServer from the variable instead of its row.
                var all = parameters.LoadDefenition(new SystemParameterData { SystemParameterKey = new SystemParameterKey(null, "Mail") });
                Assert.Equal(new[] { "SmtpPort=2525", "SmtpServer=127.0.0.1" },
                    all.Select(o => o.SystemParameterKey.ParameterKey + "=" + o.Value).OrderBy(o => o));
            }
            finally
            {
                // The variable is removed in finally so that later tests read the row again.
                Environment.SetEnvironmentVariable("Mail__Default__SmtpServer", null);
            }
        }
    }
}
