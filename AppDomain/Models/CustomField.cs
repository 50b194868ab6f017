/*
 * One custom field with its type id, compulsory flag, text answer and list of options.
 */
using System.Collections.Generic;

namespace AppDomain.Models
{
	public class CustomField
	{
        public int CustomFieldId { get; set; }
        public string CustomFieldText { get; set; }
        public int CustomFieldType { get; set; }
        public bool CustomFieldCompulsory { get; set; }
        public string CustomFieldAnswer { get; set; }
        public List<CustomFieldOption> CustomFieldAnswers { get; set; }
    }
}
