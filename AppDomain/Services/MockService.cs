/*
 * Implements IApiService with hard-coded sample data, so screens can run without the remote API.
 * Only account deletion, surveys, competitions, messages, stores and offers by store return
 * results, and most remaining members throw NotImplementedException. The async methods contain no
 * await, so they complete synchronously. The one exception is DeleteMyAccountAsync, which still
 * reads the member UID from secure storage through Pref and so depends on the same stored state as
 * the real service. Each implemented method catches exceptions, writes the message to the console
 * and returns null or an empty PartnerResponse.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;

namespace AppDomain.Services
{
    public class MockService : IApiService
    {
        /// <summary>
        /// These stubs are not async, so the NotImplementedException is thrown at the call itself,
        /// not stored in a returned Task, and it surfaces before the caller reaches any await.
        /// </summary>
        public Task<PartnerResponse> AddCustomFieldsAsync(List<object> answers)
        {
            throw new NotImplementedException();
        }

        public async Task<PartnerResponse> DeleteMyAccountAsync(MemberPassword memberPassword)
        {
            try
            {
                // This reads real secure storage, so the mock reports success only when a member
                // UID has been saved there; with none, it returns null like the real service.
                string memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "DeleteMyAccountAsync");
                if (memberUID == null)
                {
                    return null;
                }
                // A null MemberPassword or a null or empty Password gives a PartnerResponse with
                // Success left unset; any non-empty password is accepted without being checked
                // against anything.
                if (string.IsNullOrEmpty(memberPassword?.Password))
                {
                    return new PartnerResponse();
                }
                return new PartnerResponse()
                {
                    Success = true
                };
            }
            catch (Exception ex)
            {
                // Errors are printed to the console instead of going to Log.HandleError, and the
                // method returns an empty PartnerResponse.
                Console.WriteLine(ex.Message);
                return new PartnerResponse();
            }
        }

        public Task<PartnerResponse> EnterCompetitionAsync(int competitionId, CompetitionEntry competitionEntry)
        {
            throw new NotImplementedException();
        }

        public Task<string> ForgotPasswordAsync(string userName, int lockAttempts)
        {
            throw new NotImplementedException();
        }

        public Task<PartnerResponse> EnterSurveyAsync(int surveyId, List<SurveyAnswers> answers)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Callers always get a one-item list holding survey 1, which awards no points.
        /// </summary>
        public async Task<List<Survey>> GetSurveysAsync()
        {
            try
            {
                Survey survey = new Survey
                {
                    SurveyID = 1,
                    SurveyName = "CompetitionName",
                    PointsAwarded = 0
                };

                return new List<Survey> {survey};
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// competitionTypeId and maxCompetitions are ignored; the same single active, current
        /// competition comes back for any values, for example a maxCompetitions of 0 or 5.
        /// </summary>
        public async Task<List<Competition>> GetCompetitionsAsync(int competitionTypeId = 0, int maxCompetitions = 0)
        {
            try
            {
                // CompetitionTermsConditions is null, so code that shows this competition must
                // cope with a missing terms value.
                Competition competition = new Competition
                {
                    CompetitionID = 1,
                    CompetitionName = "CompetitionName",
                    PointsCost = 0,
                    AppImageFilePath = "https://images.ctfassets.net/zpx0hfp3jryq/5HAH5GRvnxUAFha6BIdc7g/8530b9b022bbc584dd341360d252da29/How-Many-Gallons-Is-a-Case-of-Wine.jpg?fm=jpg&fl=progressive",
                    CompetitionTitle = "Wine",
                    CompetitionContent = $"Win a case of wine\r\n{Constants.LoremIpsumText}",
                    CompetitionFindOutMore = Constants.LoremIpsumText,
                    CompetitionTermsConditions = null,
                    IsCurrent = true,
                    Status = CompetitionStatusEnum.Active
                };

                SetCompetitionButton(competition, 1000);

                return new List<Competition> {competition};
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public void SetCompetitionButton(Competition competition, int pointsBalance)
        {

        }

        public Task<List<CustomField>> GetCustomFieldsAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<CustomField>> GetCustomFieldsByMemberAsync()
        {
            throw new NotImplementedException();
        }

        public Task<List<Donation>> GetDonationsAsync(string sortOrder, int maxNo)
        {
            throw new NotImplementedException();
        }

        public Task<Member> GetMemberAsync(string deviceTypeIds, bool? virtualOn = default)
        {
            throw new NotImplementedException();
        }

        public Task<MemberInfo> GetMemberInfoAsync()
        {
            throw new NotImplementedException();
        }

        public async Task<List<Message>> GetMessagesAsync()
        {
            try
            {
                // Returns one message with ID 1 whose text fields hold placeholder strings.
                return new List<Message>
                {
                     new Message{ MessageId = 1, MessageText = "MessageText", HeaderText = "MessageText", DetailText = "MessageText", TimeStampText = "TimeStampText" },
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public Task<List<Offer>> GetCurrentOffersByMemberWithDetailsAsync(int storeId)
        {
            throw new NotImplementedException();
        }

        public Task<List<Reward>> GetRewardsAsync(string sortOrder, int maxNo)
        {
            throw new NotImplementedException();
        }

        public async Task<List<Store>> GetStoresAsync()
        {
            try
            {
                // The sample store is built as a StoreApi and not as a Store, so the mapping below
                // can produce the result.
                List<StoreApi> storeApis = new List<StoreApi>
                {
                    new StoreApi{ StoreName = "Sample Store", StoreDisplayName = "Sample Store", AddressLine1 = "Example House", AddressLine2 = "Sampletown", CountyName = "Samplecounty", CountryName = "Ireland", PostCode = "A00B000", OpeningHours = "Mon - Fri, 9am to 5pm", StoreComments = "StoreComments Example House Example House Example House", ContactNumber = "+353000000000", Latitude = 52.6734163, Longitude = -8.5561193  },
                };

                // The result comes from Store.GetStores rather than being built directly, so any
                // change to that conversion changes what this mock returns.
                return new Store().GetStores(storeApis);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public Task<List<Transaction>> GetTransactionsAsync()
        {
            throw new NotImplementedException();
        }

        public Task<RedeemOutput> RedeemDonationAsync(int donationId)
        {
            throw new NotImplementedException();
        }

        public Task<RedeemOutput> RedeemOfferAsync(int offerId, int quantity = 0)
        {
            throw new NotImplementedException();
        }

        public Task<RedeemOutput> RedeemRewardAsync(int rewardId)
        {
            throw new NotImplementedException();
        }

        public Task<PartnerMemberResponse> RegisterMemberAsync(MemberRegister registerMember)
        {
            throw new NotImplementedException();
        }

        public Task<PartnerResponse> SendEmailAsync(Email email)
        {
            throw new NotImplementedException();
        }

        public Task<PartnerResponse> UpdateMemberAsync(MemberUpdate updateMember)
        {
            throw new NotImplementedException();
        }

        public Task<Member> ValidateMemberAsync(MemberLogin memberLogin, int lockAttempts)
        {
            throw new NotImplementedException();
        }

        public Task<PartnerResponse> ValidateMemberIdentityAsync(string identityText, int identityTypeId)
        {
            throw new NotImplementedException();
        }

        public async Task<List<Offer>> GetCurrentOffersByStoreAsync(int storeId)
        {
            try
            {
                // storeId is ignored; both offers share a type and image, and they differ in IDs,
                // text, end date and points cost (100 and 150), so lists can show more than one
                // entry.
                return new List<Offer>
                {
                     new Offer{ OfferItemId = 1, OfferTypeId = 79, OfferText = "Offer Test 1", StartDate = new DateTime(2023, 2, 23), EndDate = new DateTime(2023, 5, 23), PointsCost = 100, OfferId = 1, OfferImage = "https://static.sample.example/storage/mobile/Banner.jpg", FindOutMore = "FindOutMore FindOutMore FindOutMore FindOutMore" },
                     new Offer{ OfferItemId = 2, OfferTypeId = 79, OfferText = "Offer Test 2", StartDate = new DateTime(2023, 2, 23), EndDate = new DateTime(2023, 6, 24), PointsCost = 150, OfferId = 2, OfferImage = "https://static.sample.example/storage/mobile/Banner.jpg", FindOutMore = "FindOutMore FindOutMore FindOutMore FindOutMore" }
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public Task<Offer> GetOfferDetailsAsync(int offerId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Like the other throwing members, access-identifier generation has no sample result, so
        /// any flow that needs it cannot run against this service.
        /// </summary>
        public Task<AccessIdentifierResponse> GenerateAccessIdentifierAsync(AccessIdentifierRequest accessIdentifierRequest)
        {
            throw new NotImplementedException();
        }
    }
}
