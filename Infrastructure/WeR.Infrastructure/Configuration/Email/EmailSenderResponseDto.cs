/*
 * Carries the success flag and error message text of one send.
 */
namespace WeR.Infrastructure.Configuration.Email
{
    public class EmailSenderResponseDto
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }
}
