/*
 * Custom field answer holding several chosen options, each given by an id and a value.
 */
using System.Collections.Generic;

namespace AppDomain.Models
{
	public class CustomFieldMultipleAnswers:CustomFieldBase
    {
        public List<CustomFieldMultipleOption> CustomFieldAnswers { get; set; }
    }

    public class CustomFieldMultipleOption
    {
        public int OptionId { get; set; }
        public string OptionValue { get; set; }
    }
}
