/*
 * Extends APIResponse with the new member's MemberUId and CardNo strings.
 */
using Newtonsoft.Json;

namespace AppDomain.Models
{
    public class MemberRegisterResponse : APIResponse
    {
        public string MemberUId { get; set; }
        public string CardNo { get; set; }
        public MemberRegisterResponse() { }
    }
}
