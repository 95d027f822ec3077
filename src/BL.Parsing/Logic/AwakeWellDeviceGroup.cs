using System;
using Newtonsoft.Json;

namespace BL.Parsing.Logic
{
    /// <summary>
    /// Модель элемента результата метода GetDeviceBySerialNumbers
    /// </summary>
    public class AwakeWellDeviceGroup
    {
        /// <summary>
        /// идентификатор группы устройств
        /// </summary>
        [JsonProperty("deviceGroupId", Required = Required.Always)]
        public int DeviceGroupId { get; set; }

        /// <summary>
        /// время прохождения пакета по сети (таймстемп)
        /// </summary>
        [JsonProperty("presenceTime", Required = Required.Always)]
        public DateTime PresenceTime { get; set; }

        /// <summary>
        /// время прохождения пакета по сети (таймстемп)
        /// </summary>
        [JsonProperty("presenceUtcTime", Required = Required.Always)]
        public DateTime PresenceUtcTime { get; set; }
    }
} 
