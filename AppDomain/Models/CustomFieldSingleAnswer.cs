/*
 * Custom field answer holding a single answer string.
 */
namespace AppDomain.Models
{
	public class CustomFieldSingleAnswer:CustomFieldBase
    {
        public string CustomFieldAnswer { get; set; }
    }
}
