/*
 * Wraps a single username string as a settable property.
 */
using AppDomain.Helpers;
using Newtonsoft.Json;

using System;

namespace AppDomain.Models
{
    public class MemberUsername
    {
        public string Username { get; set; }
        public MemberUsername() { }
    }
}
