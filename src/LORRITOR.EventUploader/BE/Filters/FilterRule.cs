/*
 * One JSON filter entry, pairing an event code with a service type.
 */
using WeR.Infrastructure.Enums.AdlEventModel;

namespace LORRITOR.EventUploader.BE.Filters
{
    public class FilterRule
    {
        public EHCP_EVENT EventCode { get; set; }
        public FilterRuleServiceTypes ServiceType { get; set; }
    }
}
