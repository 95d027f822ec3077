/*
 * Picks out the account's rules of one interface type, so a caller can work with a single kind of
 * rule.
 */
using System.Collections.Generic;
using System.Linq;

namespace WeR.Infrastructure.Interfaces.Policies.Adl.Rules
{
    /// <summary>
    /// Queries of an account's rules.
    /// </summary>
    public static class AdlRulesExtensions
    {
        public static List<T> GetRulesOfType<T>(this IAdlRules rules) where T : IAdlRule
        {
            // OfType drops rules of any other type and null entries. An empty rule list yields an
            // empty list, not null.
            return rules.Rules.OfType<T>().ToList();
        }
    }
}
