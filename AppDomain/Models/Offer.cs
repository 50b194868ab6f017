/*
 * Holds one offer as the app shows it and turns API offer lists into those objects. GetOfferList
 * has one overload for plain offers and one for offers with details, and both pass the list to
 * Translate_Offer. That method checks the runtime list type, skips entries without a start date,
 * parses dates through Util.SetTimeZoneDateTime and fills in a fallback image. SetOfferDetail
 * copies only the feature fields from a details record. The translate and detail methods read
 * nothing from the instance they are called on.
 */
using System;
using System.Collections.Generic;
using AppDomain.Helpers;
using Xamarin.Forms;

namespace AppDomain.Models
{
    public class Offer
    {
        #region  ##### API generated VALUES #######
        /// <summary>
        /// Translate_Offer fills both OfferId and OfferItemId from the API's OfferId, so in
        /// translated offers they hold the same value.
        /// </summary>
        public int OfferId { get; set; }
        public int OfferItemId { get; set; }
        public int OfferTypeId { get; set; }
        public string OfferText { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// Null when the API gave no end date, whereas StartDate is always set in translated offers
        /// because entries without one are skipped.
        /// </summary>
        public DateTime? EndDate { get; set; }
        public int PointsCost { get; set; }
        public string OfferImage { get; set; }
        public string TandC { get; set; }
        public string FindOutMore { get; set; }

        // ### From API features.and.rules #####
        public int Multiple { get; set; }
        /// <summary>
        /// Like Multiple above, these are filled only on the OfferDetailApi path or by
        /// SetOfferDetail; offers translated from a plain OfferApi keep 0 here.
        /// </summary>
        public int UnitsEarned { get; set; }
        public int MaxUnits { get; set; }
        public int FreeItems { get; set; }
        // ################################
        #endregion

        #region #### OTHER VALUES ########
        public bool IsOfferTextStamp { get; set; }
        /// <summary>
        /// Neither translation method sets these stamp, balance and voucher fields, so after
        /// translation they keep their defaults of false, null or 0.
        /// </summary>
        public bool IsOfferIconStamp { get; set; }
        public string OfferTextStamp { get; set; }
        public List<string> OfferIconStampList { get; set; }
        public List<string> OfferIconStampList1 { get; set; }
        public List<string> OfferIconStampList2 { get; set; }
        public int PointsBalance { get; set; }
        public bool CanPlay { get; set; }
        public string VoucherValidText { get; set; }
        public string VoucherStatus { get; set; }
        // ################################
        #endregion

        #region ##### APP generated VALUES #####
        public Xamarin.Forms.Rectangle OfferIconStampFactor { get; set; }
        #endregion


        /// <summary>
        /// The cast always succeeds because Translate_Offer returns a List&lt;Offer&gt; on every
        /// path.
        /// </summary>
        internal List<Offer> GetOfferList(List<OfferDetailApi> offersList)
        {
            return (List<Offer>)Translate_Offer(offersList);
        }
        internal List<Offer> GetOfferList(List<OfferApi> offersList)
        {
            return (List<Offer>)Translate_Offer(offersList);
        }
        /// <summary>
        /// Takes object so one body serves both list types. A null list or any other type matches
        /// neither branch and gives an empty list. Any exception is logged and the offers gathered
        /// before it are returned, so the result can be partial.
        /// </summary>
        private object Translate_Offer(object offersList)
        {
            List<Offer> output = new List<Offer>();
            try
            {
                // List<T> is invariant, so a List<OfferDetailApi> fails this test even though
                // OfferDetailApi derives from OfferApi; each list type reaches only one branch.
                if (offersList is List<OfferApi>)
                {
                    foreach (OfferApi offerApi in (List<OfferApi>)offersList)
                    {
                        // Offers without a start date are dropped without logging.
                        if (!string.IsNullOrEmpty(offerApi.StartDate))
                        {
                            // If this call throws, the catch below ends the whole loop and the
                            // later offers are lost.
                            DateTime startTime = Util.SetTimeZoneDateTime(offerApi.StartDate);
                            // Falls back to the bundled BlankImage2.png when no image location is
                            // given.
                            Offer offerItem = new Offer()
                            {
                                OfferItemId = offerApi.OfferId,
                                OfferTypeId = offerApi.OfferTypeId,
                                OfferText = offerApi.OfferText,
                                StartDate = startTime,
                                PointsCost = offerApi.PointsCost,
                                OfferId = offerApi.OfferId,
                                OfferImage = string.IsNullOrEmpty(offerApi.ImageLocation) ? "BlankImage2.png" : offerApi.ImageLocation,
                                FindOutMore = offerApi.FindOutMore
                            };

                            // EndDate stays null when the string is empty; only the start date
                            // decides whether the offer is kept.
                            if (!string.IsNullOrEmpty(offerApi.EndDate))
                            {
                                offerItem.EndDate = Util.SetTimeZoneDateTime(offerApi.EndDate);
                            }
                                                        
                            output.Add(offerItem);
                        }
                    }
                }
                else if (offersList is List<OfferDetailApi>)
                {
                    // Uses the same mapping as the branch above, plus the four feature fields from
                    // the nested OfferDetails.
                    foreach (OfferDetailApi offerApi in (List<OfferDetailApi>)offersList)
                    {
                        if (!string.IsNullOrEmpty(offerApi.StartDate))
                        {
                            DateTime startTime = Util.SetTimeZoneDateTime(offerApi.StartDate);
                            // OfferDetails and FreeItemsAvailable start as new objects in the API
                            // classes. If either is set to null, this dereference throws and the
                            // catch stops translation.
                            Offer offerItem = new Offer()
                            {
                                OfferItemId = offerApi.OfferId,
                                OfferTypeId = offerApi.OfferTypeId,
                                OfferText = offerApi.OfferText,
                                StartDate = startTime,
                                PointsCost = offerApi.PointsCost,
                                OfferId = offerApi.OfferId,
                                Multiple = offerApi.OfferDetails.Multiple,
                                UnitsEarned = offerApi.OfferDetails.UnitsEarned,
                                MaxUnits = offerApi.OfferDetails.MaxUnits,
                                FreeItems = offerApi.OfferDetails.FreeItemsAvailable.FreeItems,
                                OfferImage = string.IsNullOrEmpty(offerApi.ImageLocation) ? "BlankImage2.png" : offerApi.ImageLocation,
                                FindOutMore = offerApi.FindOutMore
                            };

                            if (!string.IsNullOrEmpty(offerApi.EndDate))
                            {
                                offerItem.EndDate = Util.SetTimeZoneDateTime(offerApi.EndDate);
                            }
                                                        
                            output.Add(offerItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
            // Returns whatever was collected before a failure, so a caller cannot tell a partial
            // list from a complete one.
            return output;
        }

        /// <summary>
        /// Builds a new Offer with only Multiple, UnitsEarned, MaxUnits and FreeItems set.
        /// offerDetail and its FreeItemsAvailable must be non-null, because nothing here catches an
        /// exception.
        /// </summary>
        internal Offer SetOfferDetail(OfferDetailsApi offerDetail)
        {
            return new Offer()
            {
                Multiple = offerDetail.Multiple,
                UnitsEarned = offerDetail.UnitsEarned,
                MaxUnits = offerDetail.MaxUnits,
                FreeItems = offerDetail.FreeItemsAvailable.FreeItems
            };
        }
    }
}
