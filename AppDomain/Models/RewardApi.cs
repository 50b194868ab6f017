/*
 * Shapes a reward as the API returns it, with response fields inherited from APIResponse.
 * Reward.GetRewardList parses the StartDate and EndDate strings; fields such as ProviderName,
 * RewardValue and ClassificationName are not copied there.
 */
using System;

namespace AppDomain.Models
{
    public class RewardApi : APIResponse
    {
        public int RewardId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string RewardCategory { get; set; }
        public string RewardName { get; set; }
        public string RewardDetail { get; set; }
        public string ProviderName { get; set; }
        public int PointsCost { get; set; }
        public string TandC { get; set; }
        public string AppImageLocation { get; set; }
        public string WebImageLocation { get; set; }
        public string ThumbnailImageLocation { get; set; }
        public double RewardValue { get; set; }
        public int MaxUnits { get; set; }
        public int ClassificationId { get; set; }
        public string ClassificationName { get; set; }
    }
}
