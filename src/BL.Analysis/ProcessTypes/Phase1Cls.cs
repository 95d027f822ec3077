/*
 * Supplies the fixed configuration XML for phase-one analysis, starting from an embedded two-set
 * default and replacing it with a stored system parameter when one exists. The constructor sets
 * the chosen set identifier to "1", builds a parameter key from the two constants, and asks the
 * shared parameters manager for definitions. It keeps the first definition whose parameter key is
 * "XML", and its value overwrites the default. Callers read Phase1FixedCnfig for the XML and
 * iXmlCnfigId for the chosen set. Both properties' accessors carry the LogAspect attribute.
 */
using System.Linq;
using PostSharp.Aspects;
using WeR.Infrastructure;
using WeR.Infrastructure.SystemParameters;
using WeR.Infrastructure.Infrastructure.Ioc;
using ServiceBroker.Infrastructure.Infrastructure.Aspects;

namespace BL.Analysis.ProcessTypes
{
    public class Phase1Cls
    {
        /// <summary>
        /// Together with CallerName this forms the lookup key the constructor passes to the
        /// parameters manager, so changing either value points the lookup at a different stored
        /// definition.
        /// </summary>
        private const string CallerIdentifier = "Default";
        private const string CallerName = "Phase1FixedCnfig";

        /// <summary>
        /// Static readonly, so it is resolved once from the IoC container when the type is first
        /// used and then shared by every instance. If resolution throws here, the runtime wraps the
        /// error in a TypeInitializationException, and every later use of the class also fails.
        /// </summary>
        private static readonly ISystemParametersManager _systemParametersManager = IocManager.Instance.Resolve<ISystemParametersManager>();

        /// <summary>
        /// Set to "1" by the constructor, which matches the config_set attribute and id of the
        /// first cd element in the embedded default.
        /// </summary>
        private string _iXmlCnfigId;

        public string iXmlCnfigId
        {
            [LogAspect]
            get
            {
                return _iXmlCnfigId;
            }
            [LogAspect]
            set
            {
                _iXmlCnfigId = value;
            }
        }

        /// <summary>
        /// Read-only and backed by _phase1FixedCnfigXML. After construction it returns either the
        /// stored "XML" value or the embedded default.
        /// </summary>
        public string Phase1FixedCnfig
        {
            [LogAspect]
            get
            {
                return _phase1FixedCnfigXML;
            }
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so this default is always in
        /// place and is replaced only when a stored value is found. The two cd sets share one
        /// element layout and differ in thresholds and weights. For example, steady_pattern_trshhld
        /// is 50 in set 1 and 70 in set 2.
        /// </summary>
        private string _phase1FixedCnfigXML =
"<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>\r\n" +
"<fixed_cnfig>\r\n" +
"  <cd config_set=\"1\">\r\n" +
"    <id>1</id>\r\n" +
"    <clr_data>0</clr_data>\r\n" +
"    <steady_pattern_dbg_log>0</steady_pattern_dbg_log>\r\n" +
"	<steady_pattern_hist_val>5</steady_pattern_hist_val>\r\n" +
"	<steady_pattern_trshhld>50</steady_pattern_trshhld>\r\n" +
"	<steady_prsnce_trshhld>50</steady_prsnce_trshhld>\r\n" +
"	<use_bulk>1</use_bulk>\r\n" +
"	<cluster_spn_th>25</cluster_spn_th>\r\n" +
"	<prsence_th>2</prsence_th>\r\n" +
"	<grp_min_ratio>20</grp_min_ratio>\r\n" +
"	<grp_top_percent>90</grp_top_percent>\r\n" +
"	<hist_grade_th>160</hist_grade_th>\r\n" +
"	<max_grp_span>90</max_grp_span>\r\n" +
"	<opt_grd_th>90</opt_grd_th>\r\n" +
"	<low_activity_const_weight>10</low_activity_const_weight>\r\n" +
"	<low_activity_standard_score_weight>30</low_activity_standard_score_weight>\r\n" +
"	<low_activity_day_count_weight>30</low_activity_day_count_weight>\r\n" +
"	<possible_fall_const_weight>80</possible_fall_const_weight>\r\n" +
"	<possible_fall_standard_score_weight>40</possible_fall_standard_score_weight>\r\n" +
"	<possible_fall_day_count_weight>30</possible_fall_day_count_weight>\r\n" +
"	<actvt_inf_const_weight>5</actvt_inf_const_weight>\r\n" +
"	<actvt_inf_standard_score_weight>25</actvt_inf_standard_score_weight>\r\n" +
"	<actvt_inf_day_count_weight>15</actvt_inf_day_count_weight>\r\n" +
"	<possible_fall_relative_val_weight>30</possible_fall_relative_val_weight>\r\n" +
"	<possible_fall_heuristic_val_fridgedoor>120</possible_fall_heuristic_val_fridgedoor>\r\n" +
"	<possible_fall_heuristic_val_frontdoor>45</possible_fall_heuristic_val_frontdoor>\r\n" +
"	<possible_fall_heuristic_val_bedroom>120</possible_fall_heuristic_val_bedroom>\r\n" +
"	<possible_fall_heuristic_val_toilet>75</possible_fall_heuristic_val_toilet>\r\n" +
"	<possible_fall_heuristic_val_bathroom>75</possible_fall_heuristic_val_bathroom>\r\n" +
"	<possible_fall_heuristic_val_livingroom>120</possible_fall_heuristic_val_livingroom>\r\n" +
"	<possible_fall_heuristic_val_diningroom>120</possible_fall_heuristic_val_diningroom>\r\n" +
"	<possible_fall_heuristic_val_otherroom>120</possible_fall_heuristic_val_otherroom>\r\n" +
"  </cd>\r\n" +
"  <cd config_set=\"2\">\r\n" +
"    <id>2</id>\r\n" +
"    <clr_data>0</clr_data>\r\n" +
"    <steady_pattern_dbg_log>0</steady_pattern_dbg_log>\r\n" +
"	<steady_pattern_hist_val>1</steady_pattern_hist_val>\r\n" +
"	<steady_pattern_trshhld>70</steady_pattern_trshhld>\r\n" +
"	<steady_prsnce_trshhld>70</steady_prsnce_trshhld>\r\n" +
"	<use_bulk>1</use_bulk>\r\n" +
"	<cluster_spn_th>20</cluster_spn_th>\r\n" +
"	<prsence_th>1</prsence_th>\r\n" +
"	<grp_min_ratio>5</grp_min_ratio>\r\n" +
"	<grp_top_percent>20</grp_top_percent>\r\n" +
"	<hist_grade_th>80</hist_grade_th>\r\n" +
"	<max_grp_span>90</max_grp_span>\r\n" +
"	<opt_grd_th>90</opt_grd_th>\r\n" +
"	<low_activity_const_weight>5</low_activity_const_weight>\r\n" +
"	<low_activity_standard_score_weight>20</low_activity_standard_score_weight>\r\n" +
"	<low_activity_day_count_weight>20</low_activity_day_count_weight>\r\n" +
"	<possible_fall_const_weight>5</possible_fall_const_weight>\r\n" +
"	<possible_fall_standard_score_weight>20</possible_fall_standard_score_weight>\r\n" +
"	<possible_fall_day_count_weight>20</possible_fall_day_count_weight>\r\n" +
"	<actvt_inf_const_weight>5</actvt_inf_const_weight>\r\n" +
"	<actvt_inf_standard_score_weight>20</actvt_inf_standard_score_weight>\r\n" +
"	<actvt_inf_day_count_weight>20</actvt_inf_day_count_weight>\r\n" +
"	<possible_fall_relative_val_weight>30</possible_fall_relative_val_weight>\r\n" +
"	<possible_fall_heuristic_val_fridgedoor>120</possible_fall_heuristic_val_fridgedoor>\r\n" +
"	<possible_fall_heuristic_val_frontdoor>45</possible_fall_heuristic_val_frontdoor>\r\n" +
"	<possible_fall_heuristic_val_bedroom>120</possible_fall_heuristic_val_bedroom>\r\n" +
"	<possible_fall_heuristic_val_toilet>75</possible_fall_heuristic_val_toilet>\r\n" +
"	<possible_fall_heuristic_val_bathroom>75</possible_fall_heuristic_val_bathroom>\r\n" +
"	<possible_fall_heuristic_val_livingroom>120</possible_fall_heuristic_val_livingroom>\r\n" +
"	<possible_fall_heuristic_val_diningroom>120</possible_fall_heuristic_val_diningroom>\r\n" +
"	<possible_fall_heuristic_val_otherroom>120</possible_fall_heuristic_val_otherroom>\r\n" +
"  </cd>\r\n" +
"</fixed_cnfig>";

        // Constructor
        public Phase1Cls()
        {
            // specification: use configuration set 1
            iXmlCnfigId = "1";

            // Only the caller fields are filled in. The specific parameter is picked afterwards by
            // ParameterKey.
            var key = new SystemParameterKey() { CallerIdentifier = CallerIdentifier, CallerName = CallerName };

            var settings = new SystemParameterData() { SystemParameterKey = key };

            // FirstOrDefault gives null when no definition has the key "XML". If several
            // definitions match, the first one returned wins.
            var settingData = _systemParametersManager.LoadDefenition(settings).FirstOrDefault(o => o.SystemParameterKey.ParameterKey == "XML");

            // Only a null result or a null value counts as absent. Any other value, including an
            // empty string, replaces the default and is not checked for well-formed XML.
            if (settingData != null && settingData.Value != null)
            {
                _phase1FixedCnfigXML = settingData.Value;
            }
        }
    }
}
