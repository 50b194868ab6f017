/*
 * Display model for a donation offer, built either directly through the constructor or in bulk
 * from API records by GetDonationList. Both paths fill PointsText by formatting the points with
 * thousands separators. GetDonationList keeps only records whose start and end dates are present
 * and bracket the current time. It also shortens long detail text and supplies fallback image
 * names.
 */
using System;
using System.Collections.Generic;
using AppDomain.Helpers;

namespace AppDomain.Models
{
    public class Donation
	{
        public int DonationId { get; set; }
        public int Points { get; set; }
        public string Category { get; set; }
        public string Name { get; set; }
        public string Detail { get; set; }
        public string TandC { get; set; }
        public string PointsText { get; set; }
        public string ShortDetail { get; set; }
        public string AppImage { get; set; }
        public string ThumbnailImage { get; set; }
        public bool IsLocked { get; set; }

        public Donation() { }

        /// <summary>
        /// PointsText uses "{0:n0}" under the current culture: 12500 becomes "12,500" where the
        /// group separator is a comma.
        /// </summary>
        public Donation(
            int DonationId,
            string category,
            string name,
            string detail,
            string shortDetail,string tandc,
            int points,
            string appImage,
            string thumbnailImage)
        {
            this.DonationId = DonationId;
            Category = category;
            Name = name;
            Detail = detail;
            ShortDetail = shortDetail;
            TandC = tandc;
            Points = points;
            AppImage = appImage;
            ThumbnailImage = thumbnailImage;
            PointsText = string.Format("{0:n0}", points);
        }

        /// <summary>
        /// Logs any exception and returns what was built before it; a null list throws inside the
        /// try and gives an empty list.
        /// </summary>
        internal List<Donation> GetDonationList(List<DonationApi> DonationsApi)
        {
            var DonationList = new List<Donation>();
            try
            {
                foreach (var donation in DonationsApi)
                {

                    if (!string.IsNullOrEmpty(donation.StartDate) && !string.IsNullOrEmpty(donation.EndDate))
                    {
                        var startDate = Util.SetTimeZoneDateTime(donation.StartDate);
                        var endDate = Util.SetTimeZoneDateTime(donation.EndDate);

                        // The bounds are inclusive, so a donation is still listed at the exact
                        // start or end moment. Records outside the window are left out rather than
                        // marked locked.
                        if (DateTime.Now >= startDate && DateTime.Now <= endDate)
                        {

                            // Detail over 100 characters is cut to its first 100 plus " ...", so
                            // 150 characters become 104. Missing images fall back to the same
                            // names as Constants.GenericNoImageAvailable and GenericBlankImage.
                            DonationList.Add(new Donation()
                            {
                                DonationId=donation.DonationId,
                                Points = donation.PointsCost,
                                Category = donation.DonationCategory,
                                Name = donation.DonationName,
                                Detail = donation.DonationDetail,
                                TandC = donation.TandC,
                                PointsText = string.Format("{0:n0}", donation.PointsCost),
                                ShortDetail = 
                                    !string.IsNullOrEmpty(donation.DonationDetail) && donation.DonationDetail.Length > 100
                                    ? donation.DonationDetail.Substring(0, 100) + " ..."
                                        : donation.DonationDetail,
                                AppImage = !string.IsNullOrEmpty(donation.AppImageLocation) ?
                                    donation.AppImageLocation : "BlankImage2.png",
                                ThumbnailImage = !string.IsNullOrEmpty(donation.ThumbnailImageLocation) ?
                                                 donation.ThumbnailImageLocation : "BlankImage.png"
                            });
                        }
                    }
                }

            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }

            return DonationList;
        }


    }
}
