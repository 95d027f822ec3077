using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Api
{
    public interface IADLUserDataAccess
    {
        List<LanguageDto> GetLanguages();
    }
}
