using System;
using System.Collections.Generic;
using WeR.Infrastructure.SystemParameters;

namespace WeR.DataAccess
{
    public class SystemParametersDataAccess : ISystemParametersDataManager
    {
        public List<SystemParameterData> GetSystemParameters(SystemParameterKey key) => throw new NotImplementedException();
    }
}
