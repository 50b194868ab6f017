/*
 * Holds shared display strings for confirm, cancel, a wait button and one API error.
 */
using System;

namespace AppDomain.Models
{
    public class ResourcesCommon
    {
        public string ConfirmOk { get; set; }
        public string ConfirmCancel { get; set; }
        public string BtnWaitText { get; set; }
        public string ApiErrorWS6 { get; set; }
    }
}
