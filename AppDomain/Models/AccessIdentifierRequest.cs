/*
 * Carries a URL and a shared-permission flag for an access identifier request.
 */
using System;

namespace AppDomain.Models
{
    //Requests

    public class AccessIdentifierRequest
    {
        public string URL { get; set; }

        public bool PermissionShared { get; set; }
    }
}
