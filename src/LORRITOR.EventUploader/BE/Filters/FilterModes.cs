/*
 * Enums for filter modes (whitelist, blacklist) and service types (All, Pro, Family).
 */
using WeR.Infrastructure.Logging.Entites;

namespace LORRITOR.EventUploader.BE.Filters
{
    public enum FilterRuleServiceTypes
    {
        All,
        Pro,
        Family
    }

    public enum FilterModes
    {
        Whitelist,
        Blacklist
    }
}
