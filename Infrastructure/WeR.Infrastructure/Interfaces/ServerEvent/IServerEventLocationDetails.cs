/*
 * Location of a server event: longitude, latitude, an optional horizontal accuracy and GPS time
 * stamp, and a method returning an alert attribute collection.
 */
using System;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// Where a server event happened.
    /// </summary>
    public interface IServerEventLocationDetails
    {
        float Longitude { get; set; }
        float Latitude { get; set; }
        float? HorizontalAccuracy { get; set; }
        DateTime? GPSTimeStamp { get; set; }
        IAlertAttributeCollection GetAttributeCollection();
    }
}
