/*
 * Checks that the translation extension and ResourceHelper pick localized resource rows by key,
 * entity type and the reader's culture. Values after each | fill the row's numbered placeholders
 * in order. A #{t} value is rendered as a short time in the reader's culture, and a #{tz} value as
 * the time zone's translated name. When no row matches, the string comes back as given.
 */
using System.Globalization;
using Adl.Tests.Infrastructure;
using ADLResources;
using WeR.Infrastructure.Enums.Resources;
using Xunit;

namespace Adl.Tests.Resources
{
    /// <summary>
    /// ADLResources: "#{c}KEY|p1|p2", "#{t}date" and "#{tz}id" strings turned into the reader's language from the
    /// resource rows, through the container the start builds.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class TranslationTests
    {
        public TranslationTests()
        {
            Container.Build();
            // The German rows use language 2 from the Languages row. The English FALL row uses
            // language 1.
            TestDatabase.Execute(
                "INSERT INTO Languages VALUES (2, 'de-DE')",
                "INSERT INTO TimeZones VALUES (5, 'Europe/Berlin', 'Central European Time')",
                "INSERT INTO TimeZoneTranslations VALUES (5, 2, 'Mitteleuropäische Zeit')",
                $"INSERT INTO ResourcesLocalized (ResourceKey, Value, EntityType, LanguageId) VALUES " +
                $"('FALL', '{{0}} may have fallen at {{1}}', {(int)ResourceLocalizedEntityTypesEnum.SMS}, 1), " +
                $"('FALL', '{{0}} ist vielleicht um {{1}} gestürzt', {(int)ResourceLocalizedEntityTypesEnum.SMS}, 2), " +
                $"('TZ', 'Zeitzone: {{0}}', {(int)ResourceLocalizedEntityTypesEnum.Emails}, 2), " +
                $"('LOW', 'Wenig Aktivität', {(int)ResourceLocalizedEntityTypesEnum.ReportRules}, 2), " +
                $"('GREETING', 'Guten Tag', {(int)ResourceLocalizedEntityTypesEnum.adl_system_texts}, 2)");
        }

        [Fact]
        public void Keys_with_parameters_times_and_time_zones_come_out_in_the_readers_language()
        {
            var german = new CultureInfo("de-DE");

            // The SMS resource type reaches the SMS entity rows, and the time is shown in the
            // German short pattern.
            Assert.Equal("Anna ist vielleicht um 14:30 gestürzt", "#{c}FALL|Anna|#{t}2024-03-01 14:30".ToADLTranslatedStr(ResourceType.SMS, german));
            var english = new CultureInfo("en-US");
            // The expected time is built with the culture's own short-time pattern rather than
            // written out.
            Assert.Equal("Anna may have fallen at " + new System.DateTime(2024, 3, 1, 14, 30, 0).ToString("t", english),
                "#{c}FALL|Anna|#{t}2024-03-01 14:30".ToADLTranslatedStr(ResourceType.SMS, english));
            // The Mail resource type reaches the Emails row. Zone 5 takes its German name from the
            // translation row.
            Assert.Equal("Zeitzone: Mitteleuropäische Zeit", "#{c}TZ|#{tz}5".ToADLTranslatedStr(ResourceType.Mail, german));
            Assert.Equal("Guten Tag", ResourceHelper.Instance.GetResource(german, ResourceLocalizedEntityTypesEnum.adl_system_texts, "GREETING"));
            Assert.Equal("Wenig Aktivität", ResourceHelper.Instance.ReportRulesDictionary(german)["LOW"]);
        }

        [Fact]
        public void A_key_with_no_row_gives_back_the_string_as_it_came()
        {
            var german = new CultureInfo("de-DE");

            // FALL exists only as SMS rows, so a Mail lookup finds no row and the input is
            // returned untouched.
            Assert.Equal("#{c}FALL|Anna", "#{c}FALL|Anna".ToADLTranslatedStr(ResourceType.Mail, german));
            Assert.Equal("#{c}NO_SUCH_KEY|x", "#{c}NO_SUCH_KEY|x".ToADLTranslatedStr(ResourceType.SMS, german));
            // GetResource gives null for an unknown key rather than the key itself.
            Assert.Null(ResourceHelper.Instance.GetResource(german, ResourceLocalizedEntityTypesEnum.SMS, "NO_SUCH_KEY"));
        }
    }
}
