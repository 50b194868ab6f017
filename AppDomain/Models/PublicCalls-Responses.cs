/*
 * Response shapes: an access identifier and its expiry, kept as raw text and added to
 * PartnerResponse's members; a bare success flag; and a success flag with a message and an error
 * code.
 */
using System;

namespace AppDomain.Models
{
    //Responses

    public class AccessIdentifierResponse : PartnerResponse
    {
        public string AccessIdentifier { get; set; }

        public string ExpiryDateTime { get; set; }
    }

    public class APIOKResponse
    {
        public bool Success { get; set; }
    }

    public class APIResponse
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public string ErrorCode { get; set; }
    }
}
