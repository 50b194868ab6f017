/*
 * Shapes offer data as the API returns it, with dates kept as strings until Offer.Translate_Offer
 * parses them. OfferDetailApi adds a nested OfferDetailsApi, which in turn nests
 * FreeItemsAvailable.
 */
using System;
using System.Collections.Generic;

namespace AppDomain.Models
{
    public class OfferApi
    {
        public int OfferId { get; set; }
        public int OfferTypeId { get; set; }
        public string OfferText { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string ImageLocation { get; set; }
        public string FindOutMore { get; set; }
        public string OfferClass { get; set; }
        public string NboText { get; set; }
        public decimal Amount { get; set; }
        public int PointsCost { get; set; }
    }

    public class OfferDetailApi : OfferApi
    {
        /// <summary>
        /// Starts as an empty object, so reading its fields does not fail when the property is
        /// never assigned.
        /// </summary>
        public OfferDetailsApi OfferDetails { get; set; } = new OfferDetailsApi();
    }
    public class OfferDetailsApi
    {

        public int Multiple { get; set; }
        public decimal OfferDiscount { get; set; }
        public int MaxUnits { get; set; }
        public int SkusTypeId { get; set; }
        public int DiscountTypeId { get; set; }
        public int MaxDayTakeup { get; set; }
        public string OfferMsg { get; set; }
        public int UnitsEarned { get; set; }
        /// <summary>
        /// Starts as an empty object for the same reason, so Offer can read FreeItems when nothing
        /// was assigned.
        /// </summary>
        public FreeItemsAvailable FreeItemsAvailable { get; set; } = new FreeItemsAvailable();
    }

    public class FreeItemsAvailable
    {

        public int FreeItems { get; set; }

        /// <summary>
        /// Starts empty, and the dates are kept as strings; none of these models parses them.
        /// </summary>
        public List<string> ExpiryDates { get; set; } = new List<string>();
    }

}
