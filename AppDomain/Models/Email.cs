/*
 * Email request: recipient, body text and a transaction type id.
 */
namespace AppDomain.Models
{
	public class Email
	{
	    public string EmailAddressTo { get; set; }
	    public string BodyMessage { get; set; }
        public int TransTypeId { get; set; }
    }
}
