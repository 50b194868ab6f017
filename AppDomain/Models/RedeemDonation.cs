/*
 * API response for a donation redemption, adding a subject, a message and a QR code flag.
 */
using System;

namespace AppDomain.Models
{
    public class RedeemDonation : APIResponse
    {
        public string DonateSubject { get; set; }
        public string DonateMessage { get; set; }
        public bool DisplayQRCode { get; set; }
    }
}
