/*
 * Declares the asynchronous calls the app makes to its API for several areas: member sign-in,
 * registration and account changes, rewards, donations, offers, surveys, competitions, messages,
 * transactions, stores, email, custom fields and access identifiers. Each returns a Task, so
 * callers await the result. Lists come back as List<T>, and actions mostly come back as
 * PartnerResponse or RedeemOutput, which carry Success and error details.
 */
using AppDomain.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDomain.Interfaces
{
    public interface IApiService
    {
        /// <summary>
        /// virtualOn defaults to null, so callers can leave it out rather than choose true or
        /// false.
        /// </summary>
        Task<Member> GetMemberAsync(string deviceTypeIds, bool? virtualOn = null);
        /// <summary>
        /// lockAttempts defaults to 0 when the caller passes no count; ForgotPasswordAsync has the
        /// same default.
        /// </summary>
        Task<Member> ValidateMemberAsync(MemberLogin memberLogin, int lockAttempts = 0);
        Task<MemberInfo> GetMemberInfoAsync();
        Task<PartnerResponse> ValidateMemberIdentityAsync(string identityText, int identityTypeId);
        Task<PartnerMemberResponse> RegisterMemberAsync(MemberRegister registerMember);
        Task<PartnerResponse> UpdateMemberAsync(MemberUpdate updateMember);
        Task<string> ForgotPasswordAsync(string userName, int LockAttempts = 0);
        Task<PartnerResponse> DeleteMyAccountAsync(MemberPassword memberPassword);
        Task<List<Reward>> GetRewardsAsync(string sortOrder, int maxNo);
        Task<RedeemOutput> RedeemRewardAsync(int rewardId);
        Task<List<Donation>> GetDonationsAsync(string sortOrder, int maxNo);
        Task<RedeemOutput> RedeemDonationAsync(int donationId);
        Task<List<Offer>> GetCurrentOffersByMemberWithDetailsAsync(int storeId);
        Task<List<Offer>> GetCurrentOffersByStoreAsync(int storeId);
        Task<Offer> GetOfferDetailsAsync(int offerId);
        /// <summary>
        /// Unlike the reward and donation redeem calls, redeeming an offer also takes a quantity.
        /// </summary>
        Task<RedeemOutput> RedeemOfferAsync(int offerId, int quantity);
        Task<List<Survey>> GetSurveysAsync();
        Task<PartnerResponse> EnterSurveyAsync(int surveyId, List<SurveyAnswers> answers);
        Task<List<Competition>> GetCompetitionsAsync(int competitionTypeId, int maxCompetitions);
        Task<PartnerResponse> EnterCompetitionAsync(int competitionId, CompetitionEntry competitionEntry);
        Task<List<Message>> GetMessagesAsync();
        Task<List<Transaction>> GetTransactionsAsync();
        Task<List<Store>> GetStoresAsync();
        Task<PartnerResponse> SendEmailAsync(Email email);
        Task<List<CustomField>> GetCustomFieldsAsync();                         // Metadata
        Task<List<CustomField>> GetCustomFieldsByMemberAsync();                 // Metadata values per member
        /// <summary>
        /// Answers are untyped objects here, while survey entries use the typed SurveyAnswers.
        /// </summary>
        Task<PartnerResponse> AddCustomFieldsAsync(List<object> answers);
        Task<AccessIdentifierResponse> GenerateAccessIdentifierAsync(AccessIdentifierRequest accessIdentifierRequest);
    }
}
