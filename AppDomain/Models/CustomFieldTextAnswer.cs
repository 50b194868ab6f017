/*
 * Custom field answer with the field text, the typed answer and a compulsory flag.
 */
namespace AppDomain.Models
{
	public class CustomFieldTextAnswer:CustomFieldBase
    {
        public string CustomFieldText { get; set; }
        public string CustomFieldAnswer { get; set; }
        public bool CustomFieldCompulsory { get; set; }
    }
}
