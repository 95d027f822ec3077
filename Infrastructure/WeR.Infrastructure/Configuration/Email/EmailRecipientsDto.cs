/*
 * Holds the To, Cc and Bcc address lists, each starting empty, and builds a recipient set from To
 * addresses alone.
 */
namespace WeR.Infrastructure.Configuration.Email
{
    /// <summary>
    /// The recipients of a mail.
    /// </summary>
    public class EmailRecipientsDto
    {
        public List<string> To { get; set; } = new List<string>();
        public List<string> Cc { get; set; } = new List<string>();
        public List<string> Bcc { get; set; } = new List<string>();

        /// <summary>
        /// Copies to into a new list, so a null sequence throws.
        /// </summary>
        public static EmailRecipientsDto GetNewInstance(IEnumerable<string> to)
        {
            return new EmailRecipientsDto { To = to.ToList() };
        }
    }
}
