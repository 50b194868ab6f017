using System.Collections.Generic;

namespace AppDomain.Models
{
	/// <summary>
	/// Custom field answer carrying its text, its compulsory flag and the list of options offered.
	/// </summary>
	public class CustomFieldDropDownAnswer:CustomFieldBase
    {
        public bool CustomFieldCompulsory { get; set; }
        public string CustomFieldText { get; set; }

        public List<CustomFieldOption> CustomFieldAnswers { get; set; }
    }
}
