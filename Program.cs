using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using LORRITOR.IocConfiguration.Additional;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Managment;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using BL.ServiceBroker.ServerMessage;
using WeR.Infrastructure.Infrastructure.Ioc;

// The start: builds the container, starts the message consumers' listeners, publishes the messages read from
// standard input (one JSON object a line: {"channel": ..., "messageType": ..., "payload": {...}}), and exits when
// input ends and every queue is drained, printing each consumer's response.
new CoreIocInstaller().Register(IocManager.Instance);

var listeners = IocManager.Instance.Resolve<IListenerManager>();
var responses = new BlockingCollection<MessageHandledEventArgs>();
listeners.MessageHandled += (sender, e) => responses.Add(e);
listeners.StartListeners();

var payloadTypes = typeof(IServerMessagePayload).Assembly.GetTypes()
    .Where(t => t.IsInterface && typeof(IServerMessagePayload).IsAssignableFrom(t))
    .ToDictionary(t => t.Name);

string line;
var lineNumber = 0;
while ((line = Console.In.ReadLine()) != null)
{
    lineNumber++;
    if (string.IsNullOrWhiteSpace(line))
        continue;
    try
    {
        var input = JObject.Parse(line);
        var messageType = (string)input["messageType"];
        // the message type names the payload's interface, or the server message type it carries
        if (!payloadTypes.ContainsKey(messageType) && Enum.TryParse(messageType, out ServerMessageTypes serverMessageType))
            messageType = ServerMessagePayloadFactory.MessageTypes.First(o => o.Value == serverMessageType).Key;
        var payload = (IServerMessagePayload)new ServerMessagePayloadFactory().Build(payloadTypes[messageType]);
        // members of an interface type name their class with "$type", as on the broker's queues
        JsonConvert.PopulateObject(input["payload"]?.ToString() ?? "{}", payload, ServerMessageSerializer.Settings);
        var message = IocManager.Instance.Resolve<IServerMessageBuilder>().Build(payload);
        using var publisher = ServiceBrokerCache.Instance.GetPublisherProxy((string)input["channel"]);
        publisher.Publish(message).Wait();
    }
    catch (Exception ex)
    {
        Console.Error.WriteLine($"line {lineNumber}: {ex.GetBaseException().Message}");
    }
}

while (!listeners.IsDrained)
    Thread.Sleep(50);
listeners.StopListeners();
responses.CompleteAdding();

foreach (var response in responses)
    Console.WriteLine($"{response.ConsumerName}: {response.Response}");
