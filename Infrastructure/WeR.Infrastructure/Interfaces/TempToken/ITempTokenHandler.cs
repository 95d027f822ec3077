namespace WeR.Infrastructure.Interfaces.TempToken
{
    /// <summary>
    /// Makes temporary tokens.
    /// </summary>
    public interface ITempTokenHandler
    {
        TTempToken CreateTempToken<TTempToken>(object tokenCreationParameters);
    }
}
