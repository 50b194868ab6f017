/*
 * Wraps a single password string as a settable property, nothing more.
 */
using AppDomain.Helpers;
using Newtonsoft.Json;

using System;

namespace AppDomain.Models
{
    public class MemberPassword
    {
        public string Password { get; set; }
        public MemberPassword() {}
    }
}
