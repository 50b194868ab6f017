/*
 * Adds the delete-account screen's strings (text, title, confirm, placeholder, error, success and
 * empty) to the shared strings inherited from ResourcesCommon.
 */
using System;

namespace AppDomain.Models
{
    public class ResourcesDeleteMyAccount : ResourcesCommon
    {
        public string DeleteMyAccountText { get; set; }
        public string DeleteMyAccountTitle { get; set; }
        public string DeleteMyAccountConfirm { get; set; }
        public string DeleteMyAccountPlaceholder { get; set; }
        public string DeleteMyAccountError { get; set; }
        public string DeleteMyAccountSuccess { get; set; }
        public string DeleteMyAccountEmpty { get; set; }
    }
}
