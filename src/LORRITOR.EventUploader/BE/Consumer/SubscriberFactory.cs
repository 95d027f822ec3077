/*
 * Builds and initializes a subscriber manager from the subscriber record stored for an id. The
 * record's MessageType and HeartBeatMessageType strings are loaded as types and used to close
 * ISubscriberManagerMessages over them. That closed interface is then resolved from the IoC
 * container and initialized with the record.
 */
using System;
using LORRITOR.EventUploader.Infrastructure.Interfaces;
using WeR.Infrastructure.Communication.EventUploader;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.EventUploader;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace LORRITOR.EventUploader.BE.Consumer
{
    public class SubscriberFactory : ISubscriberFactory
    {
        private readonly IEupDataAccess _eupDataAccess;

        public SubscriberFactory(IEupDataAccess eupDataAccess)
        {
            _eupDataAccess = eupDataAccess;
        }

        private ISubscriberManager Factory(EupSubscriberManagerDto subscriberData)
        {
            // Type.GetType returns null for a name it cannot load, and MakeGenericType then throws
            // before any resolve.
            Type genericType = typeof(ISubscriberManagerMessages<,>).MakeGenericType((Type.GetType(subscriberData.MessageType)), (Type.GetType(subscriberData.HeartBeatMessageType)));
            var result = IocManager.Instance.Resolve(genericType) as ISubscriberManager;

            if (result == null)
            {
                // Thrown when the resolution yields nothing that is an ISubscriberManager.
                throw new Exception(string.Format("Error Resolving SubscriberManager by Id: '{0}' And MessageType: '{1}' And HeartBeatMessageType: {2}", subscriberData.Id, subscriberData.MessageType, subscriberData.HeartBeatMessageType));
            }

            result.Init(subscriberData);

            return result;
        }

        public ISubscriberManager Factory(int id)
        {
            return Factory(_eupDataAccess.GetSubscriberById(id));
        }
    }
}
