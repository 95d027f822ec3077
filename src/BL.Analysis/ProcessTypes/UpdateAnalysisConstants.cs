/*
 * Holds one shared logger, tagged with this type and the Analysis unit, for derived classes such
 * as SingleActvtCls.
 */
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Analysis.ProcessTypes
{
    public partial class UpdateAnalysisConstants
    {
        public static readonly WeR.Infrastructure.Logging.Logger logger = new WeR.Infrastructure.Logging.Logger(typeof(UpdateAnalysisConstants), WeRLogicalUnit.Analysis);
    }
}
