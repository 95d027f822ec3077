namespace WeR.Infrastructure.Communication.EventUploader
{
    /// <summary>
    /// A formatter class of the event uploader and whether it formats events or heartbeats.
    /// </summary>
    public class EupFormatterDto
    {
        public int Id { get; set; }
        public string ClassName { get; set; }
        public EupFormatterTypesEnum FormatterType { get; set; }
    }
}
