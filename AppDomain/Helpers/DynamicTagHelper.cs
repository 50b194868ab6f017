/*
 * Finds and fills placeholders written as {Name} inside text. TextHasDynamicTags looks for
 * brace-enclosed tags with a lazy regex. PopulateDynamicTags builds a tag-to-value map from a
 * Member and replaces each tag case-insensitively, while PopulateDynamicTag replaces one named
 * tag. A tag with no value is left in the text exactly as written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AppDomain.Models;

namespace AppDomain.Helpers
{

    public class DynamicTagHelper
    {

        public DynamicTagHelper()
        {
        }


        public static bool TextHasDynamicTags(string text)
        {
            try
            {
                var tags = GetTagsFromText(text, "{", "}");
                return tags.Count > 0;
            }
            catch (Exception ex)
            {
                // If tag extraction fails, the message goes to the console and the text is
                // reported as having no tags.
                Console.WriteLine(ex.Message);
            }
            return false;
        }


        // Not all the tags could be replaced if the customer does not have the data
        public static string PopulateDynamicTags(string dynamicText, Member member)
        {
            try
            {
                string updatedValues = dynamicText;

                foreach (var keyValuePair in GetMemberTags(member))
                {
                    if (keyValuePair.Value != null)
                    {
                        // Each key becomes a regex pattern such as "{Points}"; .NET treats these
                        // braces as literal characters because they do not form a quantifier, so
                        // "{points}" is matched as well.
                        updatedValues = Regex.Replace(updatedValues, "{" + keyValuePair.Key + "}", keyValuePair.Value, RegexOptions.IgnoreCase);
                    }
                }
                return updatedValues;
            }
            catch (Exception err)
            {
                throw err;
            }
        }


        public static string PopulateDynamicTag(string dynamicText, string tag, string tagValue)
        {
            try
            {
                // Null, empty or whitespace-only text comes back as an empty string, not null.
                if (string.IsNullOrWhiteSpace(dynamicText))
                    return "";
                dynamicText = Regex.Replace(dynamicText, "{" + tag + "}", tagValue, RegexOptions.IgnoreCase);
                return dynamicText;
            }
            catch (Exception err)
            {
                throw err;
            }
        }


        private static Dictionary<string, string> GetMemberTags(Member member)
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

            // A null member gives an empty map, so PopulateDynamicTags returns the text unchanged.
            if (member != null)
            {
                keyValuePairs.Add("Firstname", member.Forename);
                keyValuePairs.Add("Surname", member.Surname);
                keyValuePairs.Add("Homestore", member.HomeStore);

                // A balance of 1234 becomes "1,234" and a spend of 12.5 becomes "12.50", with
                // separators set by the current culture; zero or negative amounts show as "0".
                var points = member.PointsBalance > 0 ? string.Format("{0:n0}", member.PointsBalance) : "0";
                var spendbalance = member.SpendBalance > 0 ? string.Format("{0:n2}", member.SpendBalance) : "0";

                keyValuePairs.Add("Points", points);
                keyValuePairs.Add("Spendbalance", spendbalance);
            }
            return keyValuePairs;
        }



        private static List<string> GetTagsFromText(string source, string start, string end)
        {
            try
            {
                var tags = new List<string>();
                // The pattern \{.+?\} is lazy, so "Hi {Firstname}, {Points}" yields two matches
                // and not one match spanning both tags.
                var pattern = $"{Regex.Escape(start)}{".+?"}{Regex.Escape(end)}";

                foreach (Match match in Regex.Matches(source, pattern))
                {
                    tags.Add(match.Value.Replace(start, "").Replace(end, ""));
                }
                // The braces are stripped and duplicates dropped, so text that repeats "{Points}"
                // still counts as one tag.
                return tags.Distinct().ToList();
            }
            catch (Exception err)
            {
                throw err;
            }
        }

    }


}
