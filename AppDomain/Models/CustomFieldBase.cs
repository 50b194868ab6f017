/*
 * Id and type id shared by the custom field answer classes that derive from it.
 */
namespace AppDomain.Models
{
	public class CustomFieldBase
    {
        public int CustomFieldId { get; set; }
        public int CustomFieldType { get; set; }
    }
}
