/*
 * Id and description shared by custom field options.
 */
namespace AppDomain.Models
{
	public class CustomFieldOptionBase
    {
        public int OptionId { get; set; }
        public string OptionDescription { get; set; }
    }
}
