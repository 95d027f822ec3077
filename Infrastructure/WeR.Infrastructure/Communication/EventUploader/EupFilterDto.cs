namespace WeR.Infrastructure.Communication.EventUploader
{
    /// <summary>
    /// A filter class of the event uploader.
    /// </summary>
    public class EupFilterDto
    {
        public int Id { get; set; }
        public string ClassName { get; set; }
    }
}
