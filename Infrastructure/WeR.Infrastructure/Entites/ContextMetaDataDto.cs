namespace WeR.Infrastructure.Entites
{
    /// <summary>
    /// What the calling device said about itself when it registered its push token.
    /// </summary>
    public class ContextMetaDataDto
    {
    }
}
