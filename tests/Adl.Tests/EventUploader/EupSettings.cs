/*
 * Gives the event uploader's tests their settings and payloads. The static constructor registers
 * the empty parameter table and SystemParametersManager in the shared container. It runs the first
 * time Set is called, because using only the nested Payload type does not trigger it. Set then
 * writes each setting as an environment variable, and Payload is a settable payload to hand to
 * filters.
 */
using System;
using System.Collections.Generic;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.SystemParameters;

namespace Adl.Tests.EventUploader
{
    /// <summary>
    /// The event uploader's classes resolve ISystemParametersManager from the container; here it reads the
    /// environment only (an empty system-parameters table).
    /// </summary>
    public static class EupSettings
    {
        /// <summary>An event as the event uploader hands it to a subscriber's filters.</summary>
        public class Payload : IEupSubscriberManagerInternalServerMessagePayload
        {
            public string Identifier { get; set; }
            public int PanelId { get; set; }
            public string EventCode { get; set; }
            public int AccountId { get; set; }
            public string Data { get; set; }
            public bool HasSerializedData { get; set; }
            public ServerMessageHeader Header { get; set; }
        }

        /// <summary>
        /// Both lookups return a new empty list, so no parameter ever comes from a table row.
        /// </summary>
        public class EmptyParametersTable : ISystemParametersDataManager
        {
            public List<SystemParameterData> GetSystemParameters(SystemParameterKey key) => new List<SystemParameterData>();
            public List<SystemParameterData> GetSystemParametersOfOtherIdentifiers(SystemParameterKey key) => new List<SystemParameterData>();
        }

        static EupSettings()
        {
            IocManager.Instance.RegisterType<ISystemParametersDataManager, EmptyParametersTable>();
            IocManager.Instance.RegisterType<ISystemParametersManager, SystemParametersManager>();
        }

        /// <summary>
        /// For example, Set("EUP_JsonFilter", 9202, "FilterMode", "Blacklist") sets the variable
        /// EUP_JsonFilter__9202__FilterMode, and a null value removes it.
        /// </summary>
        public static void Set(string callerName, int subscriberId, string key, string value) =>
            Environment.SetEnvironmentVariable($"{callerName}__{subscriberId}__{key}", value);
    }
}
