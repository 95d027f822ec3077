/*
 * Drives AwakeWellState directly with stub rules and periods on one fixed day, checking when
 * IsAwakeAndWellConditionMet reports that every device group of a presence rule has been seen
 * inside the rule's period. Each test makes a fresh state, feeds it sightings through SeenAt and
 * asserts on the return value, or on AwakeWellRules after ClearState. The state keeps earlier
 * sightings between calls, so the order of calls matters: a sighting outside the period, or of a
 * group the rule does not list, never completes a rule.
 */
using System;
using BL.Parsing.Logic;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;
using Xunit;

namespace Adl.Tests.Parsing
{
    public class AwakeWellStateTests
    {
        private class Rule : IAdlRulePresence
        {
            /// <summary>
            /// Each stub rule gets its own new id, so the two rules in the clearing test stay
            /// separate entries in the state.
            /// </summary>
            public Guid SystemId { get; set; } = Guid.NewGuid();
            public IAdlRuleSystemId PeriodId { get; set; }
            public int[] GroupDeviceList { get; set; }
        }

        private class Period : IAdlRulePeriod
        {
            public Guid SystemId { get; set; }
            public DateTime StartTime { get; set; }
            public DateTime EndTime { get; set; }
            public bool Is24Hours { get; set; }
        }

        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>
        /// Hours are offsets from Day's midnight, so Between(22, 2) gives an end earlier than the
        /// start on the same day, the shape the midnight test relies on.
        /// </summary>
        private static Period Between(int startHour, int endHour) =>
            new Period { StartTime = Day.AddHours(startHour), EndTime = Day.AddHours(endHour) };

        /// <summary>
        /// The last argument is always two hours before the sighting; no test varies it.
        /// </summary>
        private static bool SeenAt(AwakeWellState state, IAdlRulePresence rule, IAdlRulePeriod period, int group, DateTime time) =>
            state.IsAwakeAndWellConditionMet(rule, period, group, time, time.AddHours(-2));

        [Fact]
        public void The_condition_is_met_once_every_device_group_of_the_rule_was_seen_within_the_period()
        {
            var state = new AwakeWellState();
            var rule = new Rule { GroupDeviceList = new[] { 1, 2 } };
            var period = Between(7, 10);

            Assert.False(SeenAt(state, rule, period, 1, Day.AddHours(8)));
            // Group 3 is not in the rule's list, so this sighting leaves the rule incomplete;
            // group 2 at 09:00 then completes it.
            Assert.False(SeenAt(state, rule, period, 3, Day.AddHours(8.5)));
            Assert.True(SeenAt(state, rule, period, 2, Day.AddHours(9)));
        }

        [Fact]
        public void Presence_before_the_period_starts_does_not_count()
        {
            var state = new AwakeWellState();
            var rule = new Rule { GroupDeviceList = new[] { 1, 2 } };
            var period = Between(7, 10);

            // 06:00 falls before the 07:00 start, so group 1 is still missing when group 2 is
            // seen.
            SeenAt(state, rule, period, 1, Day.AddHours(6));

            Assert.False(SeenAt(state, rule, period, 2, Day.AddHours(9)));
        }

        [Fact]
        public void A_period_across_midnight_counts_presence_from_before_midnight()
        {
            var state = new AwakeWellState();
            var rule = new Rule { GroupDeviceList = new[] { 1, 2 } };
            var period = Between(22, 2);

            SeenAt(state, rule, period, 1, Day.AddHours(23.5));

            // Day plus 25 hours is 01:00 the next day; together with the 23:30 sighting of group 1
            // it completes the 22-to-2 period.
            Assert.True(SeenAt(state, rule, period, 2, Day.AddHours(25)));
        }

        [Fact]
        public void A_whole_day_period_counts_any_presence_of_the_same_day_only()
        {
            var state = new AwakeWellState();
            var rule = new Rule { GroupDeviceList = new[] { 1, 2 } };
            var period = Between(7, 8);
            period.Is24Hours = true;

            // Day minus one hour falls on the previous day, so this sighting is not kept for the
            // whole-day period and group 2 at 20:00 alone does not meet the rule.
            SeenAt(state, rule, period, 1, Day.AddHours(-1));
            Assert.False(SeenAt(state, rule, period, 2, Day.AddHours(20)));

            Assert.True(SeenAt(state, rule, period, 1, Day.AddHours(21)));
        }

        [Fact]
        public void Clearing_keeps_only_the_rules_that_still_exist()
        {
            var state = new AwakeWellState();
            var kept = new Rule { GroupDeviceList = new[] { 1 } };
            var dropped = new Rule { GroupDeviceList = new[] { 1 } };
            SeenAt(state, kept, Between(7, 10), 1, Day.AddHours(8));
            SeenAt(state, dropped, Between(7, 10), 1, Day.AddHours(8));

            // Only kept's id is passed, so dropped's entry is removed even though it was seen in
            // its period.
            state.ClearState(new[] { kept.SystemId });

            Assert.Equal(new[] { kept.SystemId }, state.AwakeWellRules.ConvertAll(o => o.RuleSystemId));
        }
    }
}
