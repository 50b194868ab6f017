/*
 * Donation record as the API sends it, with dates held as strings. GetDonationList reads it but
 * does not use the provider name, web image, donation value or maximum units.
 */
namespace AppDomain.Models
{
	public class DonationApi : APIResponse
	{
        public int DonationId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string DonationCategory { get; set; }
        public string DonationName { get; set; }
        public string DonationDetail { get; set; }
        public string ProviderName { get; set; }
        public int PointsCost { get; set; }
        public string TandC { get; set; }
        public string AppImageLocation { get; set; }
        public string WebImageLocation { get; set; }
        public string ThumbnailImageLocation { get; set; }
        public double DonationValue { get; set; }
        public int MaxUnits { get; set; }
    }
}
