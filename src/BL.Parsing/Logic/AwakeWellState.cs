/*
 * Tracks, per rule and device group, the last panel time a presence arrived, and decides whether
 * all of a rule's device groups reported within the current period. IsAwakeAndWellConditionMet
 * first records the incoming presence, then counts qualifying groups. GetState serializes the
 * whole state to JSON, and ClearState prunes rules.
 */
using LORRITOR.Bumblebee.Events.Presence.PolicyInstance.Adl.Rules;
using Newtonsoft.Json;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace BL.Parsing.Logic;

public class AwakeWellState
{
    private List<AwakeWellRuleLayout> _awakeWellRules;

    [AwakeWellMetricAggregatingAspect]
    [JsonProperty("awakeWellRules", Required = Required.Always)]
    public List<AwakeWellRuleLayout> AwakeWellRules
    {
        get
        {
            return _awakeWellRules;
        }
        set
        {
            _awakeWellRules = value;
        }
    }

    [AwakeWellMetricAggregatingAspect]
    public string GetState()
    {
        return JsonConvert.SerializeObject(this);
    }

    public AwakeWellState()
    {
        AwakeWellRules = new List<AwakeWellRuleLayout>();
    }

    [AwakeWellMetricAggregatingAspect]
    public void ClearState(Guid[] existingSystemIds)
    {
        // Keeps only rules whose system id is in the array, so an empty array removes every rule.
        AwakeWellRules.RemoveAll(o => !existingSystemIds.Contains(o.RuleSystemId));
    }

    [AwakeWellMetricAggregatingAspect]
    public bool IsAwakeAndWellConditionMet(IAdlRulePresence rule, IAdlRulePeriod period, int deviceGroupId, DateTime panelTime, DateTime panelUtcTime)
    {
        // The presence is stored before evaluation, so the reporting group itself can count as a
        // match.
        var awakeWellRuleState = AwakeWellRules.FirstOrDefault(o => o.RuleSystemId == rule.SystemId);
        if (awakeWellRuleState == null)
        {
            awakeWellRuleState = new AwakeWellRuleLayout
            {
                RuleSystemId = rule.SystemId,
            };

            awakeWellRuleState.DeviceGroups.Add(new AwakeWellDeviceGroup { DeviceGroupId = deviceGroupId, PresenceTime = panelTime, PresenceUtcTime = panelUtcTime });
            AwakeWellRules.Add(awakeWellRuleState);
        }
        else
        {
            var deviceGroups = awakeWellRuleState.DeviceGroups.FirstOrDefault(o => o.DeviceGroupId == deviceGroupId);

            if (deviceGroups == null)
            {
                awakeWellRuleState.DeviceGroups.Add(new AwakeWellDeviceGroup { DeviceGroupId = deviceGroupId, PresenceTime = panelTime, PresenceUtcTime = panelUtcTime });
            }
            else
            {
                deviceGroups.PresenceTime = panelTime;
                deviceGroups.PresenceUtcTime = panelUtcTime;
            }
        }

        var utcStartTime = period.StartTime.TimeOfDay;
        var utcEndTime = period.EndTime.TimeOfDay;
        // Anchors the period start on the panel's calendar date.
        var periodAdjustedDateTime = panelTime.Date.Add(period.StartTime.TimeOfDay);

        // For an overnight period such as 22:00 to 06:00, a panel time of 03:00 on day D moves the
        // start back to 22:00 on day D-1.
        if (utcStartTime > utcEndTime && panelTime.TimeOfDay < utcEndTime)
        {
            periodAdjustedDateTime = periodAdjustedDateTime.AddHours(-24);
        }

        // For the overnight example above, the range is 06:00 + 24h - 22:00 = 8h.
        var range = utcStartTime < utcEndTime ? utcEndTime - utcStartTime : ((utcEndTime.Add(TimeSpan.FromHours(24)) - utcStartTime));

        // A group counts if the rule lists it and either the period is 24 hours and its presence
        // is on the panel's date, or its presence falls from the period start to start plus range.
        // Stored groups the rule doesn't list are ignored.
        var matches = awakeWellRuleState.DeviceGroups.Count(o => rule.GroupDeviceList.Contains(o.DeviceGroupId) && ((o.PresenceTime.Date == panelTime.Date && period.Is24Hours) || (o.PresenceTime - periodAdjustedDateTime <= range && o.PresenceTime - periodAdjustedDateTime >= TimeSpan.FromHours(0))));
        // Met only when matches equal the listed count; an empty GroupDeviceList gives true.
        return rule.GroupDeviceList.Length == matches;
    }
}
