/*
 * Pairs a username and password as plain settable strings, with no validation or logic.
 */
using AppDomain.Helpers;
using Newtonsoft.Json;
using Prism.Services;
using System;

namespace AppDomain.Models
{
    public class MemberLogin
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public MemberLogin() {}
    }
}
