/*
 * Carries one message record with its creation date still as text.
 */
namespace AppDomain.Models
{
    public class MessageApi
    {
        public int CommunicationId { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string DateCreated { get; set; }
        public bool Read { get; set; }
    }
}
