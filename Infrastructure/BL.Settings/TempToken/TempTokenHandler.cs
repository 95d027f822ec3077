using System;
using WeR.Infrastructure.Interfaces.TempToken;

namespace BL.Settings.TempToken
{
    public class TempTokenHandler : ITempTokenHandler
    {
        public TTempToken CreateTempToken<TTempToken>(object tokenCreationParameters) => throw new NotImplementedException();
    }
}
