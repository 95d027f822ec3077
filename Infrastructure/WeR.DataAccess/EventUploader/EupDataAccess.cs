using LORRITOR.EventUploader.Infrastructure.Interfaces;
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Communication.EventUploader;

namespace WeR.DataAccess.EventUploader
{
    public class EupDataAccess : IEupDataAccess
    {
        public EupSubscriberManagerDto GetSubscriberById(int id) => throw new NotImplementedException();
        public IEnumerable<EupSubscriberManagerDto> GetAllSubscribers() => throw new NotImplementedException();
        public IEnumerable<EupFormatterDto> GetFormatters() => throw new NotImplementedException();
        public IEnumerable<EupTransmitterDto> GetTransmitters() => throw new NotImplementedException();
        public IEnumerable<EupFilterDto> GetFilters() => throw new NotImplementedException();
    }
}
