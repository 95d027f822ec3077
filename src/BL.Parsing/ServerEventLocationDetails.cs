/*
 * Holds a GPS fix (longitude, latitude, optional horizontal accuracy and optional timestamp) and
 * turns it into an alert attribute collection. GetAttributeCollection resolves a fresh collection,
 * plus one notification parameter per field, from the IoC container. It keys each parameter by an
 * alert attribute type, stores the value as text and adds it to the collection.
 */
using System;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Constants;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Aop.AopAttributes;

namespace BL.Parsing
{
    [Serializable]
    public class ServerEventLocationDetails : IServerEventLocationDetails
    {
        #region ServerEvent Properties

        [LogAttribute]
        public float Longitude { get; set; }
        [LogAttribute]
        public float Latitude { get; set; }
        [LogAttribute]
        public float? HorizontalAccuracy { get; set; }
        [LogAttribute]
        public DateTime? GPSTimeStamp { get; set; }

        #endregion

        [LogAttribute]
        public IAlertAttributeCollection GetAttributeCollection()
        {
            IAlertAttributeCollection attributeCollection = IocManager.Instance.Resolve<IAlertAttributeCollection>();

            INotificationParameter longitudeParm = IocManager.Instance.Resolve<INotificationParameter>();
            longitudeParm.Key = AlertAttributeTypeEnum.Longitude;
            // Calling float ToString without a culture uses the current culture, so the decimal
            // separator can be a comma on some machines.
            longitudeParm.Value = Longitude.ToString();
            attributeCollection.AddOrUpdateAttribute(longitudeParm);

            INotificationParameter laitudeParm = IocManager.Instance.Resolve<INotificationParameter>();
            laitudeParm.Key = AlertAttributeTypeEnum.Latitude;
            laitudeParm.Value = Latitude.ToString();
            attributeCollection.AddOrUpdateAttribute(laitudeParm);

            // When accuracy is missing, the parameter is still added with a null value rather than
            // skipped; the timestamp below is handled the same way.
            INotificationParameter hAccParm = IocManager.Instance.Resolve<INotificationParameter>();
            hAccParm.Key = AlertAttributeTypeEnum.HighAccuracy;
            hAccParm.Value = HorizontalAccuracy == null ? null : HorizontalAccuracy.ToString();
            attributeCollection.AddOrUpdateAttribute(hAccParm);

            INotificationParameter gpsTsParm = IocManager.Instance.Resolve<INotificationParameter>();
            gpsTsParm.Key = AlertAttributeTypeEnum.GPSTimestamp;
            // The timestamp text uses DateTime's default format for the current culture.
            gpsTsParm.Value = GPSTimeStamp == null ? null : GPSTimeStamp.Value.ToString();
            attributeCollection.AddOrUpdateAttribute(gpsTsParm);

            return attributeCollection;
        }
    }
}
