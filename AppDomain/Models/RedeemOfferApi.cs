/*
 * Holds the header and detail text of an offer redemption.
 */
namespace AppDomain.Models
{
    public class RedeemOfferApi
    {
        public string MessageHeader { get; set; }
        public string MessageDetail { get; set; }
    }
}
