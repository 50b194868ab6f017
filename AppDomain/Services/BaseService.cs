/*
 * Wraps one versioned API service, picked once in the constructor from Constants.AppApiVersion,
 * and passes each member call on to it. Every public method catches any exception, logs it through
 * Log.HandleError and returns null, so callers must treat null as a failed call and not as an
 * empty result. When a response reports Success false, the ErrorMessage it carries is replaced
 * with resource text looked up by its ErrorCode. User actions record a page-action event in a
 * finally block, so the event is logged on success, on exception and on an early return. Login and
 * forgot-password first run a lock-attempt check when lockAttempts is positive.
 */
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppDomain.Services
{
    public class BaseService : IBaseService, IApiService
    {
        /// <summary>
        /// Set exactly once by the constructor, and every branch of its switch assigns it, so the
        /// methods below call it without a null check. Every API call in this class goes through
        /// this instance.
        /// </summary>
        private readonly IApiService _apiService;

        /// <summary>
        /// The API implementation is fixed for the life of this object. A change to
        /// Constants.AppApiVersion after construction has no effect on an instance that already
        /// exists.
        /// </summary>
        public BaseService()
        {
            // Based on the AppApiVersion build the api service instance
            switch (Constants.AppApiVersion)
            {
                case EApiVersion.V9999_2021_03_01:
                    _apiService = new ApiServiceV9999();
                    break;
                case EApiVersion.V9998_2023_09_20:
                    _apiService = new ApiServiceV9998();
                    break;
                // Any enum value without its own case falls back to the same implementation as the
                // first case. A new API version therefore needs its own case here, or it silently
                // uses that fallback.
                default:
                    _apiService = new ApiServiceV9999();
                    break;
            }
        }

        /// <summary>
        /// ValidateMemberAsync login
        /// </summary>
        /// <param name="memberLogin">Member Input</param>
        public async Task<Member> ValidateMemberAsync(MemberLogin memberLogin, int lockAttempts = 0)
        {
            try
            {
                // A lockAttempts of zero or less skips the lock check entirely and goes straight
                // to the API.
                if (lockAttempts > 0)
                {
                    // Check to see if any lockouts because of a number of failed attemps should occur
                    string lockedMessage = await Util.CheckAppLockAttemptsAsync("Login", lockAttempts);
                    // A non-empty message means the lock check refused the attempt. The message
                    // text is dropped here, unlike in ForgotPasswordAsync, and only the flag
                    // reaches the caller.
                    if (!string.IsNullOrEmpty(lockedMessage))
                    {
                        // Returns a Member with only IsLoginLocked set rather than null, so a
                        // caller can tell a lockout apart from a failed call, which returns null.
                        return new Member {IsLoginLocked = true};
                    }
                }

                // lockAttempts is passed on to the API unchanged, even when it is zero.
                return await _apiService.ValidateMemberAsync(memberLogin, lockAttempts);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                // Runs after the locked early return and after an exception as well, so every
                // attempt is logged as a Log_in action, including blocked ones.
                Log.LogEventPageAction(EPageAction.Log_in);
            }
        }

        /// <summary>
        /// GetMemberAsync
        /// </summary>
        public async Task<Member> GetMemberAsync(string deviceTypeIds, bool? virtualOn = null)
        {
            try
            {
                var member = await _apiService.GetMemberAsync(deviceTypeIds, virtualOn);
                // A null member is logged as an API error but is still returned as null. Callers
                // cannot tell it apart from the null returned after an exception.
                if (member == null)
                {
                    // Log the API Error
                    Log.HandleEventApiError("", "Null Member returned");
                }

                // Constants.ErrorMessage is shared static state, read after the API call. This
                // method neither sets nor clears it, so any non-empty value present at this point
                // is logged with Constants.ErrorCode, whether or not member is null.
                if (!string.IsNullOrEmpty(Constants.ErrorMessage))
                {
                    // Log the API Error
                    Log.HandleEventApiError(Constants.ErrorCode, Constants.ErrorMessage);
                }

                return member;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// GetMemberInfoAsync
        /// </summary>
        public virtual async Task<MemberInfo> GetMemberInfoAsync()
        {
            try
            {
                // Virtual, so a subclass can replace how member info is fetched. The base version
                // only forwards the call and maps exceptions to null.
                return await _apiService.GetMemberInfoAsync();
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// ValidateMemberIdentityAsync Password or User
        /// </summary>
        /// <param name="identityText">Password or Email or BarCode Input</param>
        /// <param name="identityTypeId">identityTypeId</param>
        public async Task<PartnerResponse> ValidateMemberIdentityAsync(string identityText, int identityTypeId)
        {
            try
            {
                var partnerResponse = await _apiService.ValidateMemberIdentityAsync(identityText, identityTypeId);
                // The only response check in this class that tests for null before reading
                // Success. A null response is returned as it is, without an error message lookup.
                if (partnerResponse != null && partnerResponse.Success == false)
                {
                    // Get the ApiErrorMessage from the Resources by ApiErrorCode
                    partnerResponse.ErrorMessage = Util.GetApiErrorMessageFromResources(partnerResponse.ErrorCode);
                }

                return partnerResponse;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// ForgotPasswordAsync
        /// </summary>
        public async Task<string> ForgotPasswordAsync(string userName, int lockAttempts = 0)
        {
            try
            {
                // Same lock gate as in ValidateMemberAsync, but under the "Login" key there and
                // the "ForgotPassword" key here.
                if (lockAttempts > 0)
                {
                    // Check to see if any lockouts because of a number of failed attemps should occur
                    string lockedMessage = await Util.CheckAppLockAttemptsAsync("ForgotPassword", lockAttempts);
                    if (!string.IsNullOrEmpty(lockedMessage))
                    {
                        // The lockout message is returned in the same string slot as an API error
                        // code. Callers can therefore receive a lock message, an API code, or null
                        // from this method.
                        return lockedMessage;
                    }
                }

                var apiErrorCode = await _apiService.ForgotPasswordAsync(userName, lockAttempts);
                // Only a code that contains "WS" anywhere in it is logged, together with the user
                // name. Any other non-null code is returned without being logged.
                if (apiErrorCode != null && apiErrorCode.Contains("WS"))
                {
                    // Log the API Error
                    Log.HandleEventApiError(apiErrorCode, "", userName);
                }

                return apiErrorCode;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                // The Forgot_Password action is logged for every outcome, the locked early return
                // included.
                Log.LogEventPageAction(EPageAction.Forgot_Password);
            }
        }

        /// <summary>
        /// RegisterMemberAsync
        /// </summary>
        public virtual async Task<PartnerMemberResponse> RegisterMemberAsync(MemberRegister member)
        {
            try
            {
                var partnerMemberResponse = await _apiService.RegisterMemberAsync(member);

                // No null check on the response. A null from the API throws here, lands in the
                // catch, and comes back as null after being logged.
                if (!partnerMemberResponse.Success)
                {
                    // Get the ApiErrorMessage from the Resources by ApiErrorCode
                    partnerMemberResponse.ErrorMessage = Util.GetApiErrorMessageFromResources(partnerMemberResponse.ErrorCode);
                }

                return partnerMemberResponse;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                // Register_Profile is logged whether registration succeeded, failed or threw.
                Log.LogEventPageAction(EPageAction.Register_Profile);
            }
        }

        /// <summary>
        /// UpdateMemberAsync
        /// </summary>
        public virtual async Task<PartnerResponse> UpdateMemberAsync(MemberUpdate member)
        {
            try
            {
                var partnerResponse = await _apiService.UpdateMemberAsync(member);

                // Same failure mapping as RegisterMemberAsync. A null response also ends in the
                // catch and returns null.
                if (!partnerResponse.Success)
                {
                    // Get the ApiErrorMessage from the Resources by ApiErrorCode
                    partnerResponse.ErrorMessage = Util.GetApiErrorMessageFromResources(partnerResponse.ErrorCode);
                }

                return partnerResponse;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                Log.LogEventPageAction(EPageAction.Update_Profile);
            }
        }

        /// <summary>
        /// GetMessagesAsync
        /// </summary>
        public async Task<List<Message>> GetMessagesAsync()
        {
            try
            {
                // A null result means an exception was caught. An empty list is whatever the API
                // itself returned. The same holds for the other list-returning methods below.
                return await _apiService.GetMessagesAsync();
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// GetSurveysAsync
        /// </summary>
        public async Task<List<Survey>> GetSurveysAsync()
        {
            try
            {
                return await _apiService.GetSurveysAsync();
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// EnterSurveyAsync
        /// </summary>
        public async Task<PartnerResponse> EnterSurveyAsync(int surveyId, List<SurveyAnswers> answers)
        {
            try
            {
                var partnerResponse = await _apiService.EnterSurveyAsync(surveyId, answers);

                // answers is passed on unchanged. The failure mapping and the Submit_Survey event
                // follow the same pattern as the profile methods.
                if (!partnerResponse.Success)
                {
                    // Get the ApiErrorMessage from the Resources by ApiErrorCode
                    partnerResponse.ErrorMessage = Util.GetApiErrorMessageFromResources(partnerResponse.ErrorCode);
                }

                return partnerResponse;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                Log.LogEventPageAction(EPageAction.Submit_Survey);
            }
        }

        /// <summary>
        /// GetRewardsAsync
        /// </summary>
        public async Task<List<Reward>> GetRewardsAsync(string sortOrder, int maxNo)
        {
            try
            {
                // sortOrder and maxNo go straight to the API. No range or value check is made
                // here.
                return await _apiService.GetRewardsAsync(sortOrder, maxNo);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// RedeemRewardsAsync
        /// </summary>
        public async Task<RedeemOutput> RedeemRewardAsync(int rewardId)
        {
            try
            {
                // The RedeemOutput is returned unchanged, with no resource lookup on failure,
                // unlike the PartnerResponse methods. Redeem_Reward is logged on every path.
                return await _apiService.RedeemRewardAsync(rewardId);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                Log.LogEventPageAction(EPageAction.Redeem_Reward);
            }
        }

        /// <summary>
        /// GetDonationsAsync
        /// </summary>
        public async Task<List<Donation>> GetDonationsAsync(string sortOrder, int maxNo)
        {
            try
            {
                return await _apiService.GetDonationsAsync(sortOrder, maxNo);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// RedeemDonationsAsync
        /// </summary>
        public async Task<RedeemOutput> RedeemDonationAsync(int donationId)
        {
            try
            {
                // Same shape as RedeemRewardAsync, for donations, logging Redeem_Donation.
                return await _apiService.RedeemDonationAsync(donationId);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                Log.LogEventPageAction(EPageAction.Redeem_Donation);
            }
        }

        /// <summary>
        /// GetCompetitionsAsync
        /// </summary>
        public async Task<List<Competition>> GetCompetitionsAsync(int competitionTypeId, int maxCompetitions)
        {
            try
            {
                return await _apiService.GetCompetitionsAsync(competitionTypeId, maxCompetitions);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// EnterCompetitionAsync
        /// </summary>
        public async Task<PartnerResponse> EnterCompetitionAsync(int competitionId, CompetitionEntry competitionEntry)
        {
            try
            {
                // Success is read without a null check, so a null response ends in the catch.
                // Play_Competition is logged on every path.
                var partnerResponse = await _apiService.EnterCompetitionAsync(competitionId, competitionEntry);

                if (!partnerResponse.Success)
                {
                    // Get the ApiErrorMessage from the Resources by ApiErrorCode
                    partnerResponse.ErrorMessage = Util.GetApiErrorMessageFromResources(partnerResponse.ErrorCode);
                }

                return partnerResponse;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                Log.LogEventPageAction(EPageAction.Play_Competition);
            }
        }

        /// <summary>
        /// GetCurrentOffersByMemberWithDetailsAsync
        /// </summary>
        public async Task<List<Offer>> GetCurrentOffersByMemberWithDetailsAsync(int storeId)
        {
            try
            {
                return await _apiService.GetCurrentOffersByMemberWithDetailsAsync(storeId);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// GetCurrentOffersByMemberWithDetailsAsync
        /// </summary>
        public async Task<List<Offer>> GetCurrentOffersByMemberWithDetailsAsync()
        {
            // Parameterless overload that forwards a storeId of 0 to the same API call as the
            // overload above.
            try
            {
                return await _apiService.GetCurrentOffersByMemberWithDetailsAsync(0);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// GetCurrentOffersByStoreAsync
        /// </summary>
        public async Task<List<Offer>> GetCurrentOffersByStoreAsync(int storeId)
        {
            try
            {
                return await _apiService.GetCurrentOffersByStoreAsync(storeId);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// GetOfferDetailsAsync
        /// </summary>
        public async Task<Offer> GetOfferDetailsAsync(int offerId)
        {
            try
            {
                return await _apiService.GetOfferDetailsAsync(offerId);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// RedeemOfferAsync
        /// </summary>
        public async Task<RedeemOutput> RedeemOfferAsync(int offerId, int quantity = 0)
        {
            try
            {
                // A default quantity of 0 is sent to the API as it is. This method does not
                // replace it.
                return await _apiService.RedeemOfferAsync(offerId, quantity);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                Log.LogEventPageAction(EPageAction.Redeem_Offer);
            }
        }

        /// <summary>
        /// GetTransactionsAsync
        /// </summary>
        public async Task<List<Transaction>> GetTransactionsAsync()
        {
            try
            {
                return await _apiService.GetTransactionsAsync();
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// GetStoresAsync
        /// </summary>
        public async Task<List<Store>> GetStoresAsync()
        {
            try
            {
                var stores = await _apiService.GetStoresAsync();
                // An empty list is logged together with the stored StoreId preference and is still
                // returned empty. A null list makes Any throw, which is caught and returned as
                // null.
                if (!stores.Any())
                {
                    // Log the API Error
                    Log.HandleEventApiError("Find a Store", "No stores was returned", "StoreId: " + Pref.GetKey(Pref.Keys.StoreId));
                }

                return stores;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// SendEmailAsync
        /// </summary>
        public async Task<PartnerResponse> SendEmailAsync(Email email)
        {
            try
            {
                var partnerResponse = await _apiService.SendEmailAsync(email);

                // Failure mapping as elsewhere. Send_Contact_Us is logged whether sending
                // succeeded or not.
                if (!partnerResponse.Success)
                {
                    // Get the ApiErrorMessage from the Resources by ApiErrorCode
                    partnerResponse.ErrorMessage = Util.GetApiErrorMessageFromResources(partnerResponse.ErrorCode);
                }

                return partnerResponse;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                Log.LogEventPageAction(EPageAction.Send_Contact_Us);
            }
        }

        /// <summary>
        /// DeleteMyAccountAsync
        /// </summary>
        public virtual async Task<PartnerResponse> DeleteMyAccountAsync(MemberPassword memberPassword)
        {
            try
            {
                // A null memberPassword, or a null or empty password, returns null without calling
                // the API. The finally block still logs Delete_My_Account, and the caller sees the
                // same null as after an exception.
                if (string.IsNullOrEmpty(memberPassword?.Password))
                {
                    return null;
                }

                // Call the DeleteMyAccountAsync API
                var partnerResponse = await _apiService.DeleteMyAccountAsync(memberPassword);

                if (!partnerResponse.Success)
                {
                    // Get the ApiErrorMessage from the Resources by ApiErrorCode
                    partnerResponse.ErrorMessage = Util.GetApiErrorMessageFromResources(partnerResponse.ErrorCode);
                }

                return partnerResponse;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
            finally
            {
                Log.LogEventPageAction(EPageAction.Delete_My_Account);
            }
        }

        /// <summary>
        /// GetCustomFieldTextAnswerAsync
        /// </summary>
        public async Task<CustomFieldTextAnswer> GetCustomFieldTextAnswerAsync(int customFieldId,
            int customFieldType, bool isMemberId)
        {
            try
            {
                // isMemberId selects the member's own custom fields or the general list. Both are
                // this class's own wrappers, so a failure here reaches this method as null that
                // has already been logged, not as an exception.
                var customFields = isMemberId
                    ? await GetCustomFieldsByMemberAsync()
                    : await GetCustomFieldsAsync();

                // The property pattern rejects a null list and an empty list in one test, so both
                // fall through to the null return.
                if (customFields is { Count: > 0 })
                {
                    foreach (var customField in customFields)
                    {
                        // Both id and type must match. The first match wins, and any later
                        // duplicates are never examined.
                        if (customField.CustomFieldId == customFieldId &&
                            customField.CustomFieldType == customFieldType)
                        {
                            // Copies the five matched fields into a new answer object, so the
                            // caller never holds the list's own CustomField instance.
                            return new CustomFieldTextAnswer
                            {
                                CustomFieldId = customField.CustomFieldId,
                                CustomFieldText = customField.CustomFieldText,
                                CustomFieldType = customField.CustomFieldType,
                                CustomFieldCompulsory = customField.CustomFieldCompulsory,
                                CustomFieldAnswer = customField.CustomFieldAnswer
                            };
                        }
                    }
                }

                // Null here means no field matched, or the list was null or empty. The caller
                // cannot tell these cases apart.
                return null;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// GetCustomFieldsAsync
        /// </summary>
        public async Task<List<CustomField>> GetCustomFieldsAsync()
        {
            try
            {
                return await _apiService.GetCustomFieldsAsync();
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// GetCustomFieldsByMemberAsync
        /// </summary>
        public async Task<List<CustomField>> GetCustomFieldsByMemberAsync()
        {
            try
            {
                return await _apiService.GetCustomFieldsByMemberAsync();
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// AddCustomFieldsAsync
        /// </summary>
        public async Task<PartnerResponse> AddCustomFieldsAsync(List<object> answers)
        {
            try
            {
                // The response is returned exactly as the API gave it: there is no ErrorMessage
                // lookup on failure and no page-action event, unlike UpdateMemberAsync.
                return await _apiService.AddCustomFieldsAsync(answers);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }

        /// <summary>
        /// GenerateAccessIdentifierAsync
        /// </summary>
        public async Task<AccessIdentifierResponse> GenerateAccessIdentifierAsync(
            AccessIdentifierRequest accessIdentifierRequest)
        {
            try
            {
                // Call the GenerateAccessIdentifierAsync API
                var response = await _apiService.GenerateAccessIdentifierAsync(accessIdentifierRequest);

                // Failure mapping as for PartnerResponse. A null response throws here and is
                // returned as null. No page-action event is recorded for this call.
                if (!response.Success)
                {
                    // Get the ApiErrorMessage from the Resources by ApiErrorCode
                    response.ErrorMessage = Util.GetApiErrorMessageFromResources(response.ErrorCode);
                }

                return response;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                return null;
            }
        }
    }
}
