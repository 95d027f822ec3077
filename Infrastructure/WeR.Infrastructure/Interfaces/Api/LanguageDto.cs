namespace WeR.Infrastructure.Interfaces.Api
{
    /// <summary>
    /// A language the system speaks: its id and its culture name (e.g. "en-US").
    /// </summary>
    public class LanguageDto
    {
        public int LanguageId { get; set; }
        public string LanguageKey { get; set; }
    }
}
