/*
 * Overrides four member-account calls of ApiServiceV9999 so that they use the V9998 request and
 * response models. Each call reads the stored member UID where the URL needs it and gets an
 * authorised HttpClient from GetApiAuthorization. It then sends JSON to Constants.RestApiUrl and
 * maps the reply into an app model, reading the body as APIResponse when the expected status does
 * not come back. The constructor clears the static error fields in Constants and sets
 * Constants.ApiVersion, so creating an instance changes values that every other reader of
 * Constants sees. Exceptions are logged through Log.HandleError and become a null result or, for
 * account deletion, an empty PartnerResponse.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AppDomain.Helpers;
using AppDomain.Models;
using Newtonsoft.Json;

namespace AppDomain.Services
{
    /// <summary>
    /// Only the members below are overridden; any other call keeps the base class behaviour.
    /// </summary>
    public class ApiServiceV9998 : ApiServiceV9999
    {
        public ApiServiceV9998() : base() 
        {
            // base() has already run, so these assignments overwrite any values the base
            // constructor put in the same static fields.
            Constants.ErrorCode = string.Empty;
            Constants.ErrorMessage = string.Empty;
            Constants.ApiVersion = "2023-09-20";
        }

        public override async Task<MemberInfo> GetMemberInfoAsync()
        {
            try
            {
                // A null UID means no member is stored, so the method returns null before any
                // network call; an empty string passes this check and gives a URL ending in
                // /members/.
                string memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GetMemberInfoAsync");
                if (memberUID == null)
                {
                    return null;
                }

                // Authorisation comes from a new ApiServiceV9999 instance, which runs the base
                // constructor but not the one in this class; a null client ends the call with
                // null.
                HttpClient httpAuthClient = await new ApiServiceV9999().GetApiAuthorization("GetMemberInfoAsync");
                if (httpAuthClient == null)
                {
                    return null;
                }

                HttpResponseMessage httpResponseMessage = await httpAuthClient.GetAsync($"{Constants.RestApiUrl}/members/{memberUID}");
                // Only 200 OK counts as success; the body is read as MemberInfoApiV9998 and turned
                // into a MemberInfo by its constructor.
                if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
                {
                    MemberInfoApiV9998 memberInfoApi = JsonConvert.DeserializeObject<MemberInfoApiV9998>(await httpResponseMessage.Content.ReadAsStringAsync());

                    return new MemberInfo(memberInfoApi);
                }

                // Any other status is read as an APIResponse; if the body is empty,
                // DeserializeObject returns null, reading Message then throws, and the general
                // catch below returns null.
                APIResponse apiResponse = JsonConvert.DeserializeObject<APIResponse>(await httpResponseMessage.Content.ReadAsStringAsync());

                return new MemberInfo
                {
                    Success = false,
                    ErrorMessage = apiResponse.Message
                };
            }
            catch (TaskCanceledException timeOutException)
            {
                // HttpClient signals a timeout with TaskCanceledException; it is logged and
                // returns null, the same result as the general catch.
                Log.HandleError(timeOutException);
                return null;
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
                return null;
            }
        }

        public override async Task<PartnerMemberResponse> RegisterMemberAsync(MemberRegister registerMember)
        {
            try
            {
                HttpClient httpAuthClient = await new ApiServiceV9999().GetApiAuthorization("RegisterMemberAsync");
                if (httpAuthClient == null)
                {
                    return null;
                }

                MemberRegisterApiV9998 memberRegisterApi = new MemberRegisterApiV9998(registerMember);
                string serJson = JsonConvert.SerializeObject(memberRegisterApi);
                StringContent stringContent = new StringContent(serJson, Encoding.UTF8, "application/json");
                // Registration posts to the members collection and needs no stored UID; the body
                // is the MemberRegister converted to MemberRegisterApiV9998.
                HttpResponseMessage httpResponseMessage = await httpAuthClient.PostAsync($"{Constants.RestApiUrl}/members", stringContent);
                // Success here is 201 Created, so a 200 reply falls into the error branch and is
                // read as APIResponse.
                if (httpResponseMessage.StatusCode == HttpStatusCode.Created)
                {
                    MemberRegisterResponse memberRegisterResponse = JsonConvert.DeserializeObject<MemberRegisterResponse>(await httpResponseMessage.Content.ReadAsStringAsync());
                    return new PartnerMemberResponse(memberRegisterResponse);
                }

                APIResponse apiResponse = JsonConvert.DeserializeObject<APIResponse>(await httpResponseMessage.Content.ReadAsStringAsync());
                return new PartnerMemberResponse(apiResponse);
            }
            catch (TaskCanceledException timeOutException)
            {
                Log.HandleError(timeOutException);
                return null;
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
                return null;
            }
        }

        public override async Task<PartnerResponse> UpdateMemberAsync(MemberUpdate updateMember)
        {
            try
            {

                string memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "UpdateMemberAsync");
                if (memberUID == null)
                {
                    return null;
                }

                HttpClient httpAuthClient = await new ApiServiceV9999().GetApiAuthorization("UpdateMemberAsync");
                if (httpAuthClient == null)
                {
                    return null;
                }

                MemberUpdateApiV9998 memberUpdateApi = new MemberUpdateApiV9998(updateMember);

                // NullValueHandling.Ignore drops null properties from the JSON, so the PATCH body
                // holds only the fields MemberUpdateApiV9998 has set; Formatting.Indented only
                // adds whitespace.
                string serJson = JsonConvert.SerializeObject(memberUpdateApi, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                StringContent stringContent = new StringContent(serJson, Encoding.UTF8, "application/json");

                string uri = $"{Constants.RestApiUrl}/members/{memberUID}";

                // The PATCH verb is sent through SendAsync with an explicit HttpRequestMessage
                // that carries the JSON body.
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(new HttpMethod("PATCH"), uri)
                {
                    Content = stringContent
                };

                HttpResponseMessage httpResponseMessage = await httpAuthClient.SendAsync(httpRequestMessage);
                
                // The status code is not checked, so every reply body, success or not, is read as
                // APIResponse and wrapped in a PartnerResponse; the outcome depends only on what
                // that body holds.
                APIResponse apiResponse = JsonConvert.DeserializeObject<APIResponse>(await httpResponseMessage.Content.ReadAsStringAsync());
                return new PartnerResponse(apiResponse);
            }
            catch (TaskCanceledException timeOutException)
            {
                Log.HandleError(timeOutException);
                return null;
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
                return null;
            }
        }

        public override async Task<PartnerResponse> DeleteMyAccountAsync(MemberPassword memberPassword)
        {
            try
            {
                string memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "DeleteMyAccountAsync");
                if (memberUID == null)
                {
                    return null;
                }

                // Unlike the other three methods, this one calls the inherited GetApiAuthorization
                // on the current instance.
                HttpClient httpAuthClient = await GetApiAuthorization("DeleteMyAccountAsync");
                if (httpAuthClient == null)
                {
                    return null;
                }

                // The MemberPassword is serialised as it is, with no API model in between, and
                // posted to the member's DeleteAccount action.
                string serJson = JsonConvert.SerializeObject(memberPassword);
                StringContent stringContent = new StringContent(serJson, Encoding.UTF8, "application/json");
                HttpResponseMessage httpResponseMessage = await httpAuthClient.PostAsync($"{Constants.RestApiUrl}/Members/{memberUID}/DeleteAccount", stringContent);
                // 200 OK is read as APIOKResponse and any other status as APIResponse, each
                // through its own PartnerResponse constructor.
                if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
                {
                    APIOKResponse apiOkResponse = JsonConvert.DeserializeObject<APIOKResponse>(await httpResponseMessage.Content.ReadAsStringAsync());

                    return new PartnerResponse(apiOkResponse);
                }

                APIResponse apiResponse = JsonConvert.DeserializeObject<APIResponse>(await httpResponseMessage.Content.ReadAsStringAsync());
                return new PartnerResponse(apiResponse);
            }
            catch (TaskCanceledException timeOutException)
            {
                Log.HandleError(timeOutException);
                // Failures here return an empty PartnerResponse rather than null, so callers get
                // an object after a timeout or exception; a missing UID or client still gives
                // null.
                return new PartnerResponse();

            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
                return new PartnerResponse();
            }
        }
    }
}
