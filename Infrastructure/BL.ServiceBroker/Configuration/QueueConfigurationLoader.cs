using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Managment;

namespace BL.ServiceBroker.Configuration
{
    /// <summary>
    /// Reads queues.json, shipped beside the program, once: a list of queues, each naming its consumers and the
    /// channels that feed it.
    /// </summary>
    public class QueueConfigurationLoader : IQueueConfigurationLoader
    {
        public const string FileName = "queues.json";

        private static readonly Lazy<IQueueConfiguration> Configuration = new Lazy<IQueueConfiguration>(() =>
            new QueueConfiguration
            {
                Queues = JsonConvert.DeserializeObject<List<ConsumerQueueConfiguration>>(
                    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, FileName)))
            });

        public IQueueConfiguration Load() => Configuration.Value;
    }
}
