/*
 * Stores, for one rule system id, the device groups seen for it. The rule and state classes store
 * and read these lists. Newtonsoft.Json maps both properties to camel-case names and requires both
 * whenever it deserializes a layout.
 */
using Newtonsoft.Json;

namespace BL.Parsing.Logic;

public class AwakeWellRuleLayout
{
    public AwakeWellRuleLayout()
    {
        // Starts with an empty list so a new layout can take its first device group right away.
        DeviceGroups = new List<AwakeWellDeviceGroup>();
    }

    private Guid _ruleSystemId;
    private List<AwakeWellDeviceGroup> _deviceGroups;

    [JsonProperty("ruleSystemId", Required = Required.Always)]
    public Guid RuleSystemId
    {
        [AwakeWellMetricAggregatingAspect]
        get
        {
            return _ruleSystemId;
        }
        [AwakeWellMetricAggregatingAspect]
        set
        {
            _ruleSystemId = value;
        }
    }

    [JsonProperty("deviceGroups", Required = Required.Always)]
    public List<AwakeWellDeviceGroup> DeviceGroups
    {
        [AwakeWellMetricAggregatingAspect]
        get
        {
            return _deviceGroups;
        }
        [AwakeWellMetricAggregatingAspect]
        set
        {
            _deviceGroups = value;
        }
    }
}
