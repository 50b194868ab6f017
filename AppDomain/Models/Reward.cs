/*
 * Holds one reward for display and turns API rewards into that form. GetRewardList keeps only
 * rewards that have both a start and an end date and whose window contains the local time now,
 * with both ends included. For each kept reward it then fills in display text and fallback images.
 */
using AppDomain.Helpers;
using System;
using System.Collections.Generic;

namespace AppDomain.Models
{
    public class Reward
    {
        public int RewardId { get; set; }
        public int Points { get; set; }
        public string Category { get; set; }
        public string Name { get; set; }
        public string Detail { get; set; }
        public string TandC { get; set; }
        public string PointsText { get; set; }  /* For Display */
        public string ShortDetail { get; set; } /* For Display */
        public string AppImage { get; set; }
        public string ThumbnailImage { get; set; }

        public Reward()
        {
        }

        /// <summary>
        /// Any exception, including one from a null rewardsApi, is logged, and the list built so
        /// far is returned, which may be empty or partial.
        /// </summary>
        internal List<Reward> GetRewardList(List<RewardApi> rewardsApi)
        {
            List<Reward> output = new List<Reward>();
            try
            {
                foreach (var api in rewardsApi)
                {
                    if (!string.IsNullOrEmpty(api.StartDate) && !string.IsNullOrEmpty(api.EndDate))
                    {
                        DateTime startTime = Util.SetTimeZoneDateTime(api.StartDate);
                        DateTime endTime = Util.SetTimeZoneDateTime(api.EndDate);
                        // Inclusive on both ends, so a reward whose end time is exactly now is
                        // still listed.
                        if (DateTime.Now >= startTime && DateTime.Now <= endTime)
                        {
                            // PointsText uses the n0 format, so 12500 becomes 12,500 under an
                            // English culture. ShortDetail cuts details longer than 100 characters
                            // to the first 100 plus " ...", so 150 characters become 104; null or
                            // short text is copied as is. Missing images fall back to
                            // BlankImage2.png for the app image and BlankImage.png for the
                            // thumbnail.
                            output.Add(new Reward()
                            {
                                RewardId = api.RewardId,
                                Points = api.PointsCost,
                                Category = api.RewardCategory,
                                Name = api.RewardName,
                                Detail = api.RewardDetail,
                                TandC = api.TandC,
                                PointsText = string.Format("{0:n0}", api.PointsCost),
                                ShortDetail = !string.IsNullOrEmpty(api.RewardDetail) && api.RewardDetail.Length > 100 ? api.RewardDetail.Substring(0, 100) + " ..." : api.RewardDetail,
                                AppImage = string.IsNullOrEmpty(api.AppImageLocation) ? "BlankImage2.png" : api.AppImageLocation,
                                ThumbnailImage = string.IsNullOrEmpty(api.ThumbnailImageLocation) ? "BlankImage.png" : api.ThumbnailImageLocation
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
            return output;
        }
    }
}
