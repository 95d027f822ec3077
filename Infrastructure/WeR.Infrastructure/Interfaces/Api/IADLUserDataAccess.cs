using System.Collections.Generic;
using System.Globalization;

namespace WeR.Infrastructure.Interfaces.Api
{
    public interface IADLUserDataAccess
    {
        List<LanguageDto> GetLanguages();
        CultureInfo GetUserLangugeInfoByPanelId(int panelId);
    }
}
