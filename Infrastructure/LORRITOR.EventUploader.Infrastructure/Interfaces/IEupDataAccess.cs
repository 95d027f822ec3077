using System.Collections.Generic;
using WeR.Infrastructure.Communication.EventUploader;

namespace LORRITOR.EventUploader.Infrastructure.Interfaces
{
    /// <summary>
    /// The event uploader's subscribers and their formatters, transmitters and filters.
    /// </summary>
    public interface IEupDataAccess
    {
        EupSubscriberManagerDto GetSubscriberById(int id);

        IEnumerable<EupSubscriberManagerDto> GetAllSubscribers();

        IEnumerable<EupFormatterDto> GetFormatters();

        IEnumerable<EupTransmitterDto> GetTransmitters();

        IEnumerable<EupFilterDto> GetFilters();
    }
}
