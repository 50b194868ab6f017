/*
 * Option that adds a value to the inherited id and description.
 */
namespace AppDomain.Models
{
	public class CustomFieldOption:CustomFieldOptionBase
    {
        public string OptionValue { get; set; }
    }
}
