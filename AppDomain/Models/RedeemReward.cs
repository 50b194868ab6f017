/*
 * API response for a reward redemption: subject, message, QR code flag and redeem code.
 */
using System;

namespace AppDomain.Models
{
    public class RedeemReward : APIResponse
    {
        public string RedeemSubject { get; set; }
        public string RedeemMessage { get; set; }
        public bool DisplayQRCode { get; set; }
        public string RedeemCode { get; set; }
    }
}
