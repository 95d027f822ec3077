/*
 * Checks which Phase1 threshold configuration the analysis reads. A parameter table registered in
 * the container feeds SystemParametersManager. Each read builds a Phase1Cls, takes its
 * configuration XML and set id, and reads one numbered field of the cd set with that id. The tests
 * replace the table's rows between reads: a row whose key does not match the lookup leaves the
 * built-in XML in force, and a matching one replaces it.
 */
using System.Collections.Generic;
using System.Linq;
using BL.Analysis.ProcessTypes;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.SystemParameters;
using Xunit;

namespace Adl.Tests.Analysis
{
    /// <summary>
    /// The Phase1 threshold settings: an XML of configuration sets, read from the system parameter
    /// Phase1FixedCnfig/Default/XML or, without it, from the built-in one; the analysis reads field N of set iXmlCnfigId.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class Phase1ThresholdSettingsTests
    {
        /// <summary>
        /// Serves parameter rows from a static list, so the instance the container creates sees the
        /// rows a test set last. A row matches only when both parts of its key equal the requested
        /// ones.
        /// </summary>
        private class SystemParametersTable : ISystemParametersDataManager
        {
            public static List<SystemParameterData> Rows = new List<SystemParameterData>();

            public List<SystemParameterData> GetSystemParameters(SystemParameterKey key) =>
                Rows.Where(r => r.SystemParameterKey.CallerName == key.CallerName && r.SystemParameterKey.CallerIdentifier == key.CallerIdentifier).ToList();

            public List<SystemParameterData> GetSystemParametersOfOtherIdentifiers(SystemParameterKey key) => new List<SystemParameterData>();
        }

        /// <summary>
        /// The static constructor registers both types before any test of the class runs. The xUnit
        /// collection keeps the tests that share IocManager.Instance from running in parallel.
        /// </summary>
        static Phase1ThresholdSettingsTests()
        {
            IocManager.Instance.RegisterType<ISystemParametersDataManager, SystemParametersTable>();
            IocManager.Instance.RegisterType<ISystemParametersManager, SystemParametersManager>();
        }

        // The way every analysis class reads a threshold (XmlGetParm, GetPrsnceTrshHld, ...).
        private static string ReadThreshold(int iField)
        {
            var phase1 = new Phase1Cls();
            // Field numbers count the children after id, starting at 1. In the second test's set
            // 1, field 1 is clr_data (0) and field 2 is steady_pattern_dbg_log (1). The set with
            // id 2, listed first, is skipped, since the match is on id, not on position.
            return new XmlData(phase1.Phase1FixedCnfig).XmlRead("/fixed_cnfig/cd[id", phase1.iXmlCnfigId, iField);
        }

        private static void SetParameter(string parameterKey, string xml)
        {
            SystemParametersTable.Rows = new List<SystemParameterData>
            {
                new SystemParameterData { SystemParameterKey = new SystemParameterKey(parameterKey, "Phase1FixedCnfig"), Value = xml }
            };
        }

        [Fact]
        public void Without_the_setting_the_built_in_set_1_is_read()
        {
            // The key Other does not match the lookup, so its prsence_th of 9 is ignored and field
            // 8 reads 2 from the built-in XML.
            SetParameter("Other", "<fixed_cnfig><cd><id>1</id><prsence_th>9</prsence_th></cd></fixed_cnfig>");

            Assert.Equal("2", ReadThreshold(8));      // prsence_th
            Assert.Equal("160", ReadThreshold(11));   // hist_grade_th of set 1 (set 2 has 80)
            Assert.Equal("50", ReadThreshold(4));     // steady_pattern_trshhld
        }

        [Fact]
        public void The_XML_setting_replaces_the_built_in_one()
        {
            SetParameter("XML", "<fixed_cnfig><cd><id>2</id><clr_data>7</clr_data></cd><cd><id>1</id><clr_data>0</clr_data><steady_pattern_dbg_log>1</steady_pattern_dbg_log></cd></fixed_cnfig>");

            Assert.Equal("1", ReadThreshold(2));
            Assert.Equal("0", ReadThreshold(1));

            SetParameter("XML", "<fixed_cnfig><cd><id>3</id><clr_data>7</clr_data></cd></fixed_cnfig>");

            Assert.Equal("", ReadThreshold(1));   // no set 1: nothing is read
        }
    }
}
