/*
 * Content for an alert dialog: title, message, and accept and cancel button labels.
 */
namespace AppDomain.Models
{
    public class DisplayAlert
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string AcceptButton { get; set; }
        public string CancelButton { get; set; }
    }
}
