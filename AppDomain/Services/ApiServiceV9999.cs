/*
 * Wraps a JSON REST API for member accounts, rewards, donations, surveys, competitions, offers,
 * orders, stores, email, custom fields and access identifiers. Every endpoint method follows one
 * path: read the member UId from secure storage when the URL needs it, get a configured HttpClient
 * from GetApiAuthorization, send one request, then map the JSON body into a model.
 * GetApiAuthorization keeps the bearer token in the static Constants.AccessToken and
 * Constants.TokenExpiration, so all calls share it and refresh it only once it expires. Failures
 * come back as null or empty result objects, and many paths also write Constants.ErrorMessage and
 * Constants.ErrorCode for the caller to read. Member-scoped calls return null until
 * GetMemberLoginApiAuthorization has stored a member UId.
 */
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Newtonsoft.Json;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace AppDomain.Services
{
	public class ApiServiceV9999 : IApiService
	{
		/// <summary>
		/// Applied to every HttpClient built here: the login token request and every client
		/// returned by GetApiAuthorization. A request slower than 20 seconds fails with
		/// TaskCanceledException.
		/// </summary>
		readonly static TimeSpan _timeout = TimeSpan.FromSeconds(20);

		public ApiServiceV9999()
		{
			// The error fields are static and shared, so creating any new instance wipes errors
			// that an earlier call left for the UI.
			Constants.ErrorCode = String.Empty;
			Constants.ErrorMessage = String.Empty;
		}

		/// <summary>
		/// A token counts as valid only if the token and its expiration string are both present,
		/// the expiration parses, and it lies after the current UTC time. An expiration parsed
		/// without a zone has Unspecified kind, so ToUniversalTime treats it as local time. An
		/// unparseable string returns false, which makes GetApiAuthorization request a new token.
		/// </summary>
		bool CheckIfTheTokenIsStillValid()
		{
			try
			{
				if (string.IsNullOrEmpty(Constants.AccessToken))
					return false;
				if (string.IsNullOrEmpty(Constants.TokenExpiration))
					return false;
				if (!DateTime.TryParse(Constants.TokenExpiration, out DateTime expirationDate))
					return false;

				return expirationDate.ToUniversalTime() > DateTime.UtcNow;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return false;
			}
		}

		#region Api Authorization 

		/// <summary>
		/// Returns three states. True means a token and member UId were stored. False means there
		/// is no connection or the server rejected the credentials, in which case the error fields
		/// are set. Null means no basic key was found or an exception was thrown.
		/// ValidateMemberAsync relies on these three meanings.
		/// </summary>
		public async Task<bool?> GetMemberLoginApiAuthorization(MemberLogin memberLogin)
		{
			try
			{
				if (!Util.HasInternetConnection())
					return false;

				var basicKey = Pref.GetKey(Pref.Keys.BasicKey, null, true, false, "GetMemberLoginApiAuthorization");
				if (string.IsNullOrEmpty(basicKey))
					return null;

				var httpClient = new HttpClient();

				httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
				httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", basicKey);

				httpClient.Timeout = _timeout;

				// Password grant, sent below as a form-url-encoded body to the same token URL that
				// the client-credentials path uses.
				var body = new Dictionary<string, string>() {
				{ "grant_type", "password" },
				{ "username", memberLogin.Username },
				{ "password", memberLogin.Password }
				};

				var response = await httpClient.PostAsync(Constants.RestApiTokenUrl, new FormUrlEncodedContent(body));

				// The body is parsed before the status check because one Token shape carries
				// either the token fields or the error fields. If the body is not valid JSON, the
				// exception lands in the general catch and the method returns null.
				var token = JsonConvert.DeserializeObject<Token>(await response.Content.ReadAsStringAsync());
				if (response.StatusCode == HttpStatusCode.OK)
				{
					// Replaces any client-credentials token in the shared fields, so the calls
					// that follow through GetApiAuthorization reuse this member token until it
					// expires.
					Constants.AccessToken = token.AccessToken;
					Constants.TokenExpiration = token.TokenExpiration;

					// Stores the member UId that every member-scoped method reads to build its
					// URL. Without it those methods return null early.
					await Pref.SetSecureStorage(Pref.Keys.MemberUId, token.MemberUID, "GetMemberLoginApiAuthorization");
					return true;
				}

				Constants.ErrorMessage = token.ErrorDescription;
				Constants.ErrorCode = token.Error;
				return false;
			}
			catch (WebException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Returns a client with an Accept header and, once a valid token is held, a Bearer token,
		/// a ClientId header and an optional ApiVersion header. A new token is fetched only when
		/// the cached one is missing or expired. It returns null on no connection, a missing basic
		/// key, a rejected token request or a non-retried exception.
		/// </summary>
		public async Task<HttpClient> GetApiAuthorization([CallerMemberName] string memberName = "")
		{
			try
			{
				if (!Util.HasInternetConnection())
					return null;

				var httpClient = new HttpClient();

				httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

				//If the timeout is not set the default is 100,000 milliseconds (100 seconds).
				httpClient.Timeout = _timeout;

				// While the cached token is still valid, no network call is made here and the
				// shared token is reused as it is.
				if (!CheckIfTheTokenIsStillValid())
				{
					var basicKey = Pref.GetKey(Pref.Keys.BasicKey, null, true, false, "GetApiAuthorization");
					if (string.IsNullOrEmpty(basicKey))
						return null;

					httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", basicKey);

					// Client-credentials grant, authenticated by the Basic header set just above.
					var content = new StringContent("grant_type=client_credentials", Encoding.UTF8, "application/json");
					var response = await httpClient.PostAsync(Constants.RestApiTokenUrl, content);

					// Starts as an empty Token so the status check below still runs if parsing
					// throws. On a non-OK status the error fields are then copied from this empty
					// token.
					var token = new Token();
					try
					{
						token = JsonConvert.DeserializeObject<Token>(await response.Content.ReadAsStringAsync());
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.Message);
					}

					if (response.StatusCode == HttpStatusCode.OK)
					{
						Constants.AccessToken = token.AccessToken;
						Constants.TokenExpiration = token.TokenExpiration;
					}
					else
					{
						// A rejected token request sets the error fields and yields no client, so
						// every caller takes its own null-client branch.
						Constants.ErrorMessage = token.ErrorDescription;
						Constants.ErrorCode = token.Error;
						return null;
					}
				}
				// Checked again after a possible refresh. If an OK response still left a missing
				// or past expiration, these headers are skipped and the client goes back with only
				// Accept and the Basic header set during the refresh.
				if (CheckIfTheTokenIsStillValid())
				{
					httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.AccessToken);
					var clientId = Pref.GetKey(Pref.Keys.ClientId, null, true, false, "GetApiAuthorization");

					httpClient.DefaultRequestHeaders.Add("ClientId", clientId);

					// The ApiVersion header is added only when a non-blank version is configured.
					var apiVersion = Constants.ApiVersion;
					if (!string.IsNullOrWhiteSpace(apiVersion))
						httpClient.DefaultRequestHeaders.Add("ApiVersion", Constants.ApiVersion);
				}

				// A successful build resets the retry counter, so the next transient failure gets
				// its single retry again.
				if (Constants.ApiAttemptsCount > 0)
					Constants.ApiAttemptsCount = 0;

				return httpClient;
			}
			catch (WebException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (TaskCanceledException tex)
			{
				// Timeouts, cancellations and HttpRequestException go to the one-retry helper.
				// WebException and all other exceptions are logged and return null straight away.
				return await RetryGetApiAuthorizationOrLogException(tex);
			}
			catch (OperationCanceledException oex)
			{
				// OperationCanceledException is the base of TaskCanceledException, so this clause
				// has to stay after the TaskCanceledException clause; C# rejects a catch for a
				// derived type placed after its base.
				return await RetryGetApiAuthorizationOrLogException(oex);
			}
			catch (HttpRequestException hrex)
			{
				return await RetryGetApiAuthorizationOrLogException(hrex);
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Allows one retry, tracked by the static Constants.ApiAttemptsCount. Example: a first
		/// timeout finds the count at 0, sets it to 1, blocks the thread for 2 seconds, then calls
		/// GetApiAuthorization again. If that call succeeds, the count is reset to 0. If it also
		/// times out, the count is still 1, so the error is logged and null returned. Until some
		/// call succeeds, later transient failures are not retried.
		/// </summary>
		async Task<HttpClient> RetryGetApiAuthorizationOrLogException(Exception ex)
		{
			try
			{
				if (Constants.ApiAttemptsCount == 0)
				{
					Constants.ApiAttemptsCount = 1;
					Task.Delay(2000).Wait();
					return await GetApiAuthorization("RetryGetApiAuthorizationOrLogException");
				}
				else
				{
					Log.HandleError(ex);
					return null;
				}
			}
			catch (Exception ex2)
			{
				Log.HandleError(ex2);
				return null;
			}
		}

		#endregion


		/// <summary>
		/// Returns null when no UId is stored or an exception occurs, and an empty Member when no
		/// client can be built. On OK it returns a Member built from the summary. On any other
		/// status it sets the error fields and returns a Member whose IsMemberUIdCreated shows
		/// whether a non-empty UId was stored.
		/// </summary>
		public async Task<Member> GetMemberAsync(string deviceTypeIds, bool? virtualOn = null)
		{
			try
			{
				//if member exists in the system
				var uMemberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GetMemberAsync");
				if (uMemberUID == null) { return null; }

				var httpClient = await GetApiAuthorization("GetMemberAsync");
				if (httpClient == null)
					return new Member();

				// A bool interpolates as "True" or "False", so virtualOn true adds
				// "&VirtualOn=True". Null leaves the parameter out.
				var virtualOnValue = virtualOn != null ? $"&VirtualOn={virtualOn}" : "";

				var response = await httpClient.GetAsync(Constants.RestApiUrl + "/members/" + uMemberUID + "/Summary?deviceTypeIds=" + deviceTypeIds + virtualOnValue);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var memberResults = JsonConvert.DeserializeObject<MemberSummary>(await response.Content.ReadAsStringAsync());
					return new Member(memberResults);
				}
				var result = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				Constants.ErrorMessage = result.Message;
				Constants.ErrorCode = result.ErrorCode;

				// The UId is non-null at this point but may be an empty string. An empty string
				// gives a plain Member.
				if (string.IsNullOrEmpty(uMemberUID))
					return new Member();
				else
					return new Member() { IsMemberUIdCreated = true };
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Unlike GetMemberAsync, a missing client gives null. A non-OK status gives a MemberInfo
		/// with Success false and the server message, and the shared error fields are left
		/// untouched.
		/// </summary>
		public virtual async Task<MemberInfo> GetMemberInfoAsync()
		{
			try
			{
				//if member exists in the system
				var uMemberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GetMemberInfoAsync");
				if (uMemberUID == null) { return null; }

				var httpClient = await GetApiAuthorization("GetMemberInfoAsync");
				if (httpClient == null)
					return null;

				var response = await httpClient.GetAsync(Constants.RestApiUrl + "/members/" + uMemberUID);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					return new MemberInfo(JsonConvert.DeserializeObject<MemberInfoApi>(await response.Content.ReadAsStringAsync()));
				}
				var result = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				return new MemberInfo() { Success = false, ErrorMessage = result.Message };
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Maps the login result: null (no key or an exception) becomes null, and false (offline or
		/// rejected) becomes an empty Member. True becomes a Member flagged IsMemberUIdCreated only
		/// if a non-empty UId was stored during login.
		/// </summary>
		public async Task<Member> ValidateMemberAsync(MemberLogin memberLogin, int lockAttempts)
		{
			try
			{
				var accessToken = await GetMemberLoginApiAuthorization(memberLogin);
				if (accessToken == null)
					return null;

				if (accessToken == false)
				{
					return new Member();
				}

				var uMemberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "ValidateMemberAsync");
				if (string.IsNullOrEmpty(uMemberUID))
					return new Member();
				else
					return new Member() { IsMemberUIdCreated = true };
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Needs no stored member UId. The status code is not checked: the body is always parsed as
		/// APIResponse and wrapped, so success or failure comes from the body alone.
		/// </summary>
		public async Task<PartnerResponse> ValidateMemberIdentityAsync(string identityText, int identityTypeId)
		{
			try
			{
				var httpClient = await GetApiAuthorization("ValidateMemberIdentityAsync");
				if (httpClient == null) { return null; }

				var uri = Constants.RestApiUrl + "/members/Validate";
				// An anonymous object, so the JSON property names are exactly IdentityText and
				// IdentityTypeId.
				var profile = new { IdentityText = identityText, IdentityTypeId = identityTypeId };
				var content = new StringContent(JsonConvert.SerializeObject(profile), Encoding.UTF8, "application/json");
				var response = await httpClient.PostAsync(uri, content);

				var memberResults = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());

				return new PartnerResponse(memberResults);
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		public async Task<List<Message>> GetMessagesAsync()
		{
			try
			{
				//if member exists in the system
				var uMemberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GetMessagesAsync");
				if (uMemberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GetMessagesAsync");
				if (httpClient == null) { return null; }

				//Api
				var response = await httpClient.GetAsync(Constants.RestApiUrl + "/Communications/Members/" + uMemberUID);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var messages = JsonConvert.DeserializeObject<List<MessageApi>>(await response.Content.ReadAsStringAsync());
					return new Message().GetMessageList(messages);
				}
				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				Constants.ErrorMessage = apiResult.Message;
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Returns "NoServer" when no client can be built or an exception occurs, "OK" on status
		/// 200, and otherwise the server's ErrorCode.
		/// </summary>
		public async Task<string> ForgotPasswordAsync(string userName, int LockAttempts)
		{
			try
			{
				//httpClient
				HttpClient httpClient = await GetApiAuthorization("ForgotPasswordAsync");
				if (httpClient == null) { return "NoServer"; }

				var payLoadObject = new MemberUsername { Username = userName };

				var uri = Constants.RestApiUrl + "/members/ForgotPassword";
				var content = new StringContent(JsonConvert.SerializeObject(payLoadObject), Encoding.UTF8, "application/json");

				var response = await httpClient.PostAsync(uri, content);

				// Parsed before the status check, so a body that is not valid JSON ends in the
				// catch and yields "NoServer" whatever the status was.
				var resultResponse = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());

				if (response.StatusCode == HttpStatusCode.OK)
				{
					return "OK";
				}

				return resultResponse.ErrorCode;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return "NoServer";
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return "NoServer";
			}
		}


		#region Actioned Api


		/// <summary>
		/// Success here is 201 Created, not 200. Both branches wrap the parsed body in a
		/// PartnerMemberResponse, so the caller tells success from failure through that object.
		/// </summary>
		public virtual async Task<PartnerMemberResponse> RegisterMemberAsync(MemberRegister registerMember)
		{
			try
			{
				//httpClient
				HttpClient httpClient = await GetApiAuthorization("RegisterMemberAsync");
				if (httpClient == null) { return null; }

				//Api
				var uri = Constants.RestApiUrl + "/members";
				var profile = new MemberRegisterApi(registerMember);

				var content = new StringContent(JsonConvert.SerializeObject(profile), Encoding.UTF8, "application/json");

				var response = await httpClient.PostAsync(uri, content);

				if (response.StatusCode == HttpStatusCode.Created)
				{
					var memberResult = JsonConvert.DeserializeObject<MemberRegisterResponse>(await response.Content.ReadAsStringAsync());
					return new PartnerMemberResponse(memberResult);
				}
				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				return new PartnerMemberResponse(apiResult);
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		public virtual async Task<PartnerResponse> UpdateMemberAsync(MemberUpdate updateMember)
		{
			try
			{
				//if member exists in the system
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "UpdateMemberAsync");
				if (memberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("UpdateMemberAsync");
				if (httpClient == null) { return null; }


				// Ignoring nulls leaves unset MemberUpdateApi properties out of the JSON, so the
				// PATCH sends only the fields that were filled in. Indented formatting only adds
				// whitespace.
				var settings = new JsonSerializerSettings
				{
					NullValueHandling = NullValueHandling.Ignore
				};
				//Api
				var content = new StringContent(JsonConvert.SerializeObject(new MemberUpdateApi(updateMember), Formatting.Indented, settings), Encoding.UTF8, "application/json");

				// HttpClient has no PatchAsync helper on every target, so the PATCH request is
				// built by hand and sent with SendAsync.
				var method = new HttpMethod("PATCH");

				var uri = Constants.RestApiUrl + "/members/" + memberUID;
				var request = new HttpRequestMessage(method, uri) { Content = content };

				var response = await httpClient.SendAsync(request);

				// The status is not checked. The outcome comes from the APIResponse body.
				var resultResponse = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				return new PartnerResponse(resultResponse);
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}


		#endregion

		#region Rewards


		public async Task<List<Reward>> GetRewardsAsync(string sortOrder, int maxNo)
		{
			try
			{
				//if member exists in the system
				var uMemberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GetRewardsAsync");
				if (uMemberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GetRewardsAsync");
				if (httpClient == null) { return null; }

				//Api
				var uri = Constants.RestApiUrl + "/rewards/members/" + uMemberUID + "?maxNo=" + maxNo + "&sortOrder=" + sortOrder;
				var response = await httpClient.GetAsync(uri);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var rewards = JsonConvert.DeserializeObject<List<RewardApi>>(await response.Content.ReadAsStringAsync());
					return new Reward().GetRewardList(rewards);
				}
				// The error body is parsed, which throws on a body that is not valid JSON, but its
				// contents are not used and the caller gets null either way.
				var result = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Success is 201 Created. On failure it sets the shared error fields and returns an empty
		/// RedeemOutput, which tells a rejected redemption apart from the null returned for a
		/// missing UId, a missing client or an exception.
		/// </summary>
		public async Task<RedeemOutput> RedeemRewardAsync(int rewardId)
		{
			try
			{
				//if member exists in the system
				var uMemberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "RedeemRewardAsync");
				if (uMemberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("RedeemRewardAsync");
				if (httpClient == null) { return null; }

				//Api
				var uri = Constants.RestApiUrl + "/rewards/" + rewardId + "/members/" + uMemberUID + "/Redeem";
				// An empty JSON-typed body, because the POST carries all its data in the URL.
				var content = new StringContent("", Encoding.UTF8, "application/json");
				var response = await httpClient.PostAsync(uri, content);

				if (response.StatusCode == HttpStatusCode.Created)
				{
					var result = JsonConvert.DeserializeObject<RedeemReward>(await response.Content.ReadAsStringAsync());
					return new RedeemOutput(result.RedeemMessage, result.RedeemSubject);
				}
				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				
				Constants.ErrorMessage = apiResult.Message;
				Constants.ErrorCode = apiResult.ErrorCode;

				return new RedeemOutput();

			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		#endregion

		#region Donations


		/// <summary>
		/// Same flow as GetRewardsAsync against the donations route: OK maps the list, and any
		/// other status returns null.
		/// </summary>
		public async Task<List<Donation>> GetDonationsAsync(string sortOrder, int maxNo)
		{
			try
			{
				//if member exists in the system
				var uMemberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GetDonationsAsync");
				if (uMemberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GetDonationsAsync");
				if (httpClient == null) { return null; }

				//Api
				var uri = Constants.RestApiUrl + "/donations/members/" + uMemberUID + "?maxNo=" + maxNo + "&sortOrder=" + sortOrder;
				
				var response = await httpClient.GetAsync(uri);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var donations = JsonConvert.DeserializeObject<List<DonationApi>>(await response.Content.ReadAsStringAsync());
					return new Donation().GetDonationList(donations);
				}
				var result = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Same flow as RedeemRewardAsync: 201 Created is success, and the body maps through
		/// RedeemDonation's donate message and subject.
		/// </summary>
		public async Task<RedeemOutput> RedeemDonationAsync(int donationId)
		{
			try
			{
				//if member exists in the system
				var uMemberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "RedeemDonationAsync");
				if (uMemberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("RedeemDonationAsync");
				if (httpClient == null) { return null; }

				//Api
				var uri = Constants.RestApiUrl + "/donations/" + donationId + "/members/" + uMemberUID + "/Donate";
				var content = new StringContent("", Encoding.UTF8, "application/json");
				var response = await httpClient.PostAsync(uri, content);

				if (response.StatusCode == HttpStatusCode.Created)
				{
					var result = JsonConvert.DeserializeObject<RedeemDonation>(await response.Content.ReadAsStringAsync());
					return new RedeemOutput(result.DonateMessage, result.DonateSubject);
				}
				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());

				Constants.ErrorMessage = apiResult.Message;
				Constants.ErrorCode = apiResult.ErrorCode;

				return new RedeemOutput();

			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}


		#endregion

		#region Survey

		/// <summary>
		/// Needs no member UId. A non-OK status sets only ErrorMessage and returns null.
		/// </summary>
		public async Task<List<Survey>> GetSurveysAsync()
		{
			try
			{
				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GetSurveysAsync");
				if (httpClient == null) { return null; }

				//Api
				var uri = Constants.RestApiUrl + "/surveys";
				var response = await httpClient.GetAsync(uri);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var surveys = JsonConvert.DeserializeObject<List<SurveyApi>>(await response.Content.ReadAsStringAsync());
					return new Survey().GetSurveyList(surveys);
				}
				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				Constants.ErrorMessage = apiResult.Message;
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}


		/// <summary>
		/// The response object is created before the try, so an exception returns it as it was
		/// built. A missing UId still returns null, and a missing client returns the default
		/// response.
		/// </summary>
		public async Task<PartnerResponse> EnterSurveyAsync(int surveyId, List<SurveyAnswers> answers)
		{
			PartnerResponse response = new PartnerResponse();
			try
			{
				//if member exists in the system
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "EnterSurveyAsync");
				if (memberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("EnterSurveyAsync");
				if (httpClient == null) { return response; }

				//Api
				var uri = Constants.RestApiUrl + "/surveys/" + surveyId + "/members/" + memberUID + "/Entry";
				var content = new StringContent(JsonConvert.SerializeObject(answers), Encoding.UTF8, "application/json");
				// The HTTP status is never checked. Success or failure comes only from the Success
				// field in the body. A body that parses to null makes the next line throw, which
				// the catch turns into the default response.
				var result = await (await httpClient.PostAsync(uri, content)).Content.ReadAsStringAsync();

				APIResponse resultResponse = JsonConvert.DeserializeObject<APIResponse>(result);

				if (resultResponse.Success)
				{
					response.Success = resultResponse.Success;
					response.Message = resultResponse.Message;
				}
				else
				{
					response.Message = resultResponse.Message;
					response.ErrorCode = resultResponse.ErrorCode;
				}
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);

			}
			return response;
		}

		#endregion

		#region Competitions

		/// <summary>
		/// competitionTypeId and maxCompetitions are sent as query values. A non-OK status sets
		/// ErrorMessage and returns null.
		/// </summary>
		public async Task<List<Competition>> GetCompetitionsAsync(int competitionTypeId, int maxCompetitions)
		{
			try
			{
				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GetCompetitionsAsync");
				if (httpClient == null) { return null; }

				//Api
				var uri = Constants.RestApiUrl + "/competitions/?competitionType=" + competitionTypeId + "&maxNo=" + maxCompetitions;
				var response = await httpClient.GetAsync(uri);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var competitions = JsonConvert.DeserializeObject<List<CompetitionApi>>(await response.Content.ReadAsStringAsync());
					return new Competition().GetCompetitionList(competitions);
				}
				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				Constants.ErrorMessage = apiResult.Message;
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Same pattern as EnterSurveyAsync: the outcome comes from the body's Success field, and
		/// exceptions return the default response built here.
		/// </summary>
		public async Task<PartnerResponse> EnterCompetitionAsync(int competitionId, CompetitionEntry competitionEntry)
		{
			PartnerResponse response = new PartnerResponse();
			try
			{
				//if member exists in the system
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "EnterCompetitionAsync");
				if (memberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("EnterCompetitionAsync");
				if (httpClient == null) { return response; }

				//Api
				var uri = Constants.RestApiUrl + "/competitions/" + competitionId + "/members/" + memberUID + "/entry";
				var content = new StringContent(JsonConvert.SerializeObject(competitionEntry), Encoding.UTF8, "application/json");
				var result = await (await httpClient.PostAsync(uri, content)).Content.ReadAsStringAsync();

				APIResponse resultResponse = JsonConvert.DeserializeObject<APIResponse>(result);

				if (resultResponse.Success)
				{
					response.Success = resultResponse.Success;
					response.Message = resultResponse.Message;
				}
				else
				{
					response.Message = resultResponse.Message;
					response.ErrorCode = resultResponse.ErrorCode;
				}
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);

			}
			return response;
		}

		#endregion

		#region Offers

		public async Task<List<Offer>> GetCurrentOffersByMemberWithDetailsAsync(int storeId)
		{
			try
			{
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GetCurrentOffersByMemberWithDetailsAsync");
				if (memberUID == null) { return null; }

				// A storeId of 0 means the stored StoreId preference is used instead. Example: a
				// stored "12" gives storeId 12. A stored value that is missing, not numeric or "0"
				// returns null before any network call.
				if(storeId == 0)
				{
					if (!int.TryParse(Pref.GetKey(Pref.Keys.StoreId, null, true, false, "GetCurrentOffersByMemberWithDetailsAsync"), out storeId) || storeId == 0)
						return null;
				}

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GetCurrentOffersByMemberWithDetailsAsync");
				if (httpClient == null) { return null; }

				//Api
				var response = await httpClient.GetAsync(Constants.RestApiUrl + "/offers/stores/" + storeId + "/members/" + memberUID + "/Details?offerClass=&maxNo=" + 0);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var offersResults = JsonConvert.DeserializeObject<List<OfferDetailApi>>(await response.Content.ReadAsStringAsync());
					return new Offer().GetOfferList(offersResults);
				}
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Needs no member UId. Any non-OK status returns null without touching the error fields.
		/// </summary>
		public async Task<List<Offer>> GetCurrentOffersByStoreAsync(int storeId)
		{
			try
			{
				HttpClient httpClient = await GetApiAuthorization("GetCurrentOffersByStoreAsync");
				if (httpClient == null) { return null; }

				var response = await httpClient.GetAsync(Constants.RestApiUrl + "/offers/stores/" + storeId + "?offerClass=&maxNo=" + 0);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var offersResults = JsonConvert.DeserializeObject<List<OfferApi>>(await response.Content.ReadAsStringAsync());
					return new Offer().GetOfferList(offersResults);
				}
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Returns a single Offer filled with the member-specific details. Any non-OK status gives
		/// null.
		/// </summary>
		public async Task<Offer> GetOfferDetailsAsync(int offerId)
		{
			try
			{
				//if member exists in the system
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GetOfferDetailsAsync");
				if (memberUID == null) { return null; }

				HttpClient httpClient = await GetApiAuthorization("GetOfferDetailsAsync");
				if (httpClient == null) { return null; }

				//Api
				var response = await httpClient.GetAsync(Constants.RestApiUrl + "/offers/" + offerId + "/members/" + memberUID + "/Details");
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var offerResult = JsonConvert.DeserializeObject<OfferDetailsApi>(await response.Content.ReadAsStringAsync());
					return new Offer().SetOfferDetail(offerResult);
				}
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Unlike the reward and donation redemptions, success here is 200 OK. Both outcomes carry
		/// a flag inside RedeemOutput, and on failure the server's code and message are also copied
		/// into the shared error fields.
		/// </summary>
		public async Task<RedeemOutput> RedeemOfferAsync(int offerId, int quantity)
		{
			try
			{
				//if member exists in the system
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "RedeemOfferAsync");
				if (memberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("RedeemOfferAsync");
				if (httpClient == null) { return null; }

				//Api : respond with the message object
				var uri = Constants.RestApiUrl + "/offers/" + offerId + "/members/" + memberUID + "/Reserve" + "?quantity=" + quantity;

				var content = new StringContent("", Encoding.UTF8, "application/json");

				var response = await httpClient.PostAsync(uri, content);

				if (response.StatusCode == HttpStatusCode.OK)
				{
					var result = JsonConvert.DeserializeObject<RedeemOfferApi>(await response.Content.ReadAsStringAsync());
					return new RedeemOutput(true, result.MessageDetail, result.MessageHeader, "", "");
				}

				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());

				Constants.ErrorMessage = apiResult.Message;
				Constants.ErrorCode = apiResult.ErrorCode;
				return new RedeemOutput(false, "", "", apiResult.ErrorCode, apiResult.Message);

			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		#endregion		
		#region Transaction

		/// <summary>
		/// A non-OK status returns null, and the error body is not read.
		/// </summary>
		public async Task<List<Transaction>> GetTransactionsAsync()
		{
			try
			{
				//if member exists in the system
				var uMemberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GetTransactionsAsync");
				if (uMemberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GetTransactionsAsync");
				if (httpClient == null) { return null; }

				//Api
				var response = await httpClient.GetAsync(Constants.RestApiUrl + "/orders/Members/" + uMemberUID);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var transactions = JsonConvert.DeserializeObject<List<OrderSummaryApi>>(await response.Content.ReadAsStringAsync());
					return new Transaction().GetTransactions(transactions);
				}
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}
			
		#endregion

		#region Stores

		public async Task<List<Store>> GetStoresAsync()
		{
			try
			{
				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GetStoresAsync");
				if (httpClient == null) { return null; }

				//Api
				var response = await httpClient.GetAsync(Constants.RestApiUrl + "/partners/stores?countyId=0&countryId=0");
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var storesResult = JsonConvert.DeserializeObject<List<StoreApi>>(await response.Content.ReadAsStringAsync());
					return new Store().GetStores(storesResult);
				}
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		#endregion

		#region Email

		/// <summary>
		/// Exceptions return an empty PartnerResponse rather than null. Null comes only from a
		/// missing UId or a missing client.
		/// </summary>
		public async Task<PartnerResponse> SendEmailAsync(Email email)
		{
			try
			{
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "SendEmailAsync");
				if (memberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("SendEmailAsync");
				if (httpClient == null) { return null; }


				//Api
				var content = new StringContent(JsonConvert.SerializeObject(email), Encoding.UTF8, "application/json");

				var response = await httpClient.PostAsync(Constants.RestApiUrl + "/partners/Members/" + memberUID + "/SendEmail", content);

				if (response.StatusCode == HttpStatusCode.OK)
				{
					// A success body is parsed as APIOKResponse and a failure body as APIResponse.
					// PartnerResponse has a constructor for each.
					return new PartnerResponse(JsonConvert.DeserializeObject<APIOKResponse>(await response.Content.ReadAsStringAsync()));
				}
				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				return new PartnerResponse(apiResult);
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return new PartnerResponse();
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return new PartnerResponse();
			}
		}

		/// <summary>
		/// The account is deleted with a POST, sending the serialized MemberPassword as the body.
		/// Result handling matches SendEmailAsync.
		/// </summary>
		public virtual async Task<PartnerResponse> DeleteMyAccountAsync(MemberPassword memberPassword)
		{
			try
			{
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "DeleteMyAccountAsync");
				if (memberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("DeleteMyAccountAsync");
				if (httpClient == null) { return null; }


				//Api
				var content = new StringContent(JsonConvert.SerializeObject(memberPassword), Encoding.UTF8, "application/json");

				var response = await httpClient.PostAsync(Constants.RestApiUrl + "/Members/" + memberUID + "/DeleteAccount", content);

				if (response.StatusCode == HttpStatusCode.OK)
				{
					return new PartnerResponse(JsonConvert.DeserializeObject<APIOKResponse>(await response.Content.ReadAsStringAsync()));
				}
				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				return new PartnerResponse(apiResult);
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return new PartnerResponse();
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return new PartnerResponse();
			}
		}
		#endregion

		#region Member Custom Fields

		public async Task<List<CustomField>> GetCustomFieldsAsync()
		{
			try
			{
				// The stored StoreId is used as a string with only a null check, so an empty
				// string still reaches the URL.
				var storeId = Pref.GetKey(Pref.Keys.StoreId, null, true, false, "GetCustomFieldsAsync");
				if (storeId == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GetCustomFieldsAsync");
				if (httpClient == null) { return null; }

				//Api
				var response = await httpClient.GetAsync(Constants.RestApiUrl + "/Customfields/Stores/" + storeId);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					// The body is returned as the model itself, without a separate API-shape type.
					return JsonConvert.DeserializeObject<List<CustomField>>(await response.Content.ReadAsStringAsync());
				}
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}
		
		/// <summary>
		/// Same as GetCustomFieldsAsync but keyed by the member UId instead of the store.
		/// </summary>
		public async Task<List<CustomField>> GetCustomFieldsByMemberAsync()
		{
			try
			{
				//if member exists in the system
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GetCustomFieldsByMemberAsync");
				if (memberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GetCustomFieldsByMemberAsync");
				if (httpClient == null) { return null; }

				//Api
				var response = await httpClient.GetAsync(Constants.RestApiUrl + "/Customfields/Members/" + memberUID);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					return JsonConvert.DeserializeObject<List<CustomField>>(await response.Content.ReadAsStringAsync());
				}
				return null;
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Answers are sent as untyped objects, so the JSON shape follows whatever instances the
		/// caller puts in the list.
		/// </summary>
		public async Task<PartnerResponse> AddCustomFieldsAsync(List<object> answers)
		{
			try
			{
				//if member exists in the system
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "AddCustomFieldsAsync");
				if (memberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("AddCustomFieldsAsync");

				if (httpClient == null) { return null; }

				//Api
				var content = new StringContent(JsonConvert.SerializeObject(answers), Encoding.UTF8, "application/json");

				var response = await httpClient.PostAsync(Constants.RestApiUrl + "/Customfields/Members/" + memberUID + "/Answer", content);

				if (response.StatusCode == HttpStatusCode.OK)
				{
					return new PartnerResponse(JsonConvert.DeserializeObject<APIOKResponse>(await response.Content.ReadAsStringAsync()));
				}
				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				return new PartnerResponse(apiResult);
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return new PartnerResponse();
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return new PartnerResponse();
			}
		}
		#endregion

		#region Access Identifier

		/// <summary>
		/// On failure it returns a response with Success false and the server's message and code,
		/// and the shared error fields stay unchanged. A missing UId, a missing client or an
		/// exception gives null.
		/// </summary>
		public async Task<AccessIdentifierResponse> GenerateAccessIdentifierAsync(AccessIdentifierRequest accessIdentifierRequest)
		{
			try
			{
				//if member exists in the system
				var memberUID = await Pref.GetSecureStorage(Pref.Keys.MemberUId, "GenerateAccessIdentifierAsync");
				if (memberUID == null) { return null; }

				//httpClient
				HttpClient httpClient = await GetApiAuthorization("GenerateAccessIdentifierAsync");

				if (httpClient == null) { return null; }

				//Api
				var content = new StringContent(JsonConvert.SerializeObject(accessIdentifierRequest), Encoding.UTF8, "application/json");

				var response = await httpClient.PostAsync(Constants.RestApiUrl + "/AccessIdentifier/Members/" + memberUID, content);

				if (response.StatusCode == HttpStatusCode.OK)
				{
					return JsonConvert.DeserializeObject<AccessIdentifierResponse>(await response.Content.ReadAsStringAsync());
				}
				var apiResult = JsonConvert.DeserializeObject<APIResponse>(await response.Content.ReadAsStringAsync());
				return new AccessIdentifierResponse() { Success = false, ErrorMessage = apiResult.Message, ErrorCode = apiResult.ErrorCode};
			}
			catch (TaskCanceledException ex)
			{
				Log.HandleError(ex);
				return null;
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
				return null;
			}
		}

		#endregion
	}
}
