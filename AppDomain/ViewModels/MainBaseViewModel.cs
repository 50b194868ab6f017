/*
 * Base view model for Prism pages. It holds bindable flags for busy, empty, offline and locked
 * states, and loads the current member from the service, falling back to copies saved in
 * preferences. It also fills tags in titles, reports errors, checks the installed version against
 * the store and deletes the account. CheckInternetAndGetMemberAsync needs TheClient set first; it
 * fills TheMember, which SaveMember, DoDynamicTags and SetTitle then read. Nearly every method
 * catches its own exceptions and routes them to HandleError or a log, so callers seldom see a
 * throw.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;

namespace AppDomain.ViewModels
{
	public class MainBaseViewModel : BindableBase, INavigationAware, INavigatedAware, IDestructible
	{
		#region private members
		string _title;
		bool _isNotNavigating;
		bool _isBusy;
		bool _isEmpty;
		string _emptyText;
		bool _NoServer;
		bool _canRedeem;
		bool _isLocked;
		#endregion

		#region public accessors
		public AppPage ThePage { get; set; }
		public Client TheClient { get; set; }
		public Member TheMember { get; set; }

		public string Title
		{
			get => _title;
			set => SetProperty(ref _title, value);
		}

		public bool IsNotNavigating
		{
			get => _isNotNavigating;
			set => SetProperty(ref _isNotNavigating, value, () => RaisePropertyChanged(nameof(IsNotNavigating)));
		}

		public bool IsBusy
		{
			get => _isBusy;
			// SetProperty raises IsBusy itself, and the callback runs only when the value actually
			// changed, so IsNotBusy (computed from the same field) is refreshed alongside it.
			set => SetProperty(ref _isBusy, value, () => RaisePropertyChanged(nameof(IsNotBusy)));
		}

		public bool IsNotBusy => !_isBusy;

		public bool IsEmpty
		{
			get => _isEmpty;
			// Same pattern as IsBusy: IsNotEmpty has no backing field, so it is announced from
			// here.
			set => SetProperty(ref _isEmpty, value, () => RaisePropertyChanged(nameof(IsNotEmpty)));
		}

		public bool IsNotEmpty => !_isEmpty;

		public string EmptyText
		{
			get => _emptyText;
			set => SetProperty(ref _emptyText, value);
		}

		public bool NoServer
		{
			get => _NoServer;
			set => SetProperty(ref _NoServer, value);
		}

		public bool CanRedeem
		{
			get => _canRedeem;
			set => SetProperty(ref _canRedeem, value, () => RaisePropertyChanged(nameof(CanRedeem)));
		}

		public bool IsLocked
		{
			get => _isLocked;
			set => SetProperty(ref _isLocked, value, () => RaisePropertyChanged(nameof(IsLocked)));
		}
		#endregion

		#region Services
		protected INavigationService NavigationService { get; }

		protected IBaseService BaseService { get; }

		protected IPageDialogService PageDialogService { get; }
		#endregion

		/// <summary>
		/// The dialog service is optional, but CheckAppVersion and ShowOutOfDateVersionAlert call
		/// it; with null they throw and end in their catch blocks instead of showing an alert.
		/// </summary>
		public MainBaseViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService = null)
		{
			try
			{
				NavigationService = navigationService;
				BaseService = baseService;
				PageDialogService = pageDialogService;
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}

		/// <summary>
		/// When offline, or when the service returns a member without a forename, TheMember is
		/// replaced by the copy rebuilt from preferences and NoServer and IsEmpty are set, so
		/// callers check NoServer afterwards.
		/// </summary>
		public async Task CheckInternetAndGetMemberAsync(bool saveNameAndCardNumber = false, [CallerMemberName] string callerName = "")
		{
			try
			{
				if (!Util.HasInternetConnection(true, nameof(CheckInternetAndGetMemberAsync)))
				{
					GetLastSavedMember();
					NoServer = true;
					IsEmpty = true;
					return;
				}

				// TheClient must already be assigned; a null here throws and goes to HandleError.
				TheMember = await BaseService.GetMemberAsync(TheClient.DeviceTypeIds, TheClient.VirtualOn);

				// Deal with silent failure e.g. server down or unreachable
				if (string.IsNullOrEmpty(TheMember?.Forename))
				{
					GetLastSavedMember();
					IsEmpty = true;
					NoServer = true;
					Util.ShowToast(Constants.NoServerMessage);
					return;
				}

				NoServer = false;
				// Balances are stored on every successful load; name, home store and card number
				// only when the caller asks.
				await SaveMember(saveNameAndCardNumber);

				if (!TheMember.IsMemberLoginCreated)
				{
					// A member without a created login is marked logged out locally and the event
					// is logged, but the loaded member is kept.
					Pref.SetPreference("isLoggedIn", false);
					Log.HandleEventApiError("IsMemberLoginCreated", "MemberLogin not created");
				}
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}

		/// <summary>
		/// Does nothing when TheMember is null. The card number goes to secure storage, the other
		/// values to plain preferences.
		/// </summary>
		internal async Task SaveMember(bool saveNameAndCardNumber)
		{
			try
			{
				if (TheMember != null)
				{
					Pref.SetPreference("PointsBalance", TheMember.PointsBalance);
					Pref.SetPreference("SpendBalance", TheMember.SpendBalance);
					if (saveNameAndCardNumber)
					{
						Pref.SetPreference("Forename", TheMember.Forename);
						Pref.SetPreference("Surname", TheMember.Surname);
						Pref.SetPreference("HomeStore", TheMember.HomeStore);
						await Pref.SetSecureStorage(Pref.Keys.CardNumber, TheMember.CardNumber);
					}
				}
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}

		/// <summary>
		/// Rebuilds a member from what SaveMember stored; missing balances default to 0. The card
		/// number is not read back, so the rebuilt member has none.
		/// </summary>
		public void GetLastSavedMember()
		{
			try
			{
				// read details from storage and put in this member
				TheMember = new Member()
				{
					Forename = Pref.GetPreference("Forename"),
					Surname = Pref.GetPreference("Surname"),
					HomeStore = Pref.GetPreference("HomeStore"),
					PointsBalance = Pref.GetPreference("PointsBalance", 0),
					SpendBalance = Pref.GetPreference("SpendBalance", 0)
				};
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}

		/// <summary>
		/// Offline, or on an exception, the result is the empty MemberInfo created above; if the
		/// service returns null, that null is returned after the toast.
		/// </summary>
		public async Task<MemberInfo> LoadMemberInfoAsync()
		{
			var memberinfo = new MemberInfo();
			try
			{
				if (Util.HasInternetConnection(true, nameof(LoadMemberInfoAsync)))
				{
					memberinfo = await BaseService.GetMemberInfoAsync();
					if (memberinfo == null)
					{
						Util.ShowToast(Constants.NoServerMessage);
					}
				}
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
			return memberinfo;
		}

		/// <summary>
		/// An exception counts as connected (returns true), and only the offline case sets IsEmpty
		/// and EmptyText.
		/// </summary>
		public bool HasInternetConnection(string noServerText)
		{
			try
			{
				if (!Util.HasInternetConnection(true, nameof(HasInternetConnection)))
				{
					IsEmpty = true;
					EmptyText = noServerText;
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				 return true;
			}
		}

		/// <summary>
		/// A null or empty title falls back to the nav bar text with its tags filled from
		/// TheMember.
		/// </summary>
		public void SetTitle(string title = null)
		{
			try 
			{ 
				Title = !string.IsNullOrEmpty(title) ? title : DoDynamicTags(Constants.NavBarText);
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}

		/// <summary>
		/// Returns "" when the text is empty or no member is loaded yet, so a title set before the
		/// member arrives is blank. The caller attributes are passed to HandleError so the log
		/// names the original call site.
		/// </summary>
		public string DoDynamicTags(string text, [CallerFilePath] string path = "", [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "")
		{
			try
			{
				if (string.IsNullOrEmpty(text) || TheMember == null)
				{
					return "";
				}
				if (TheMember != null && DynamicTagHelper.TextHasDynamicTags(text))
				{
					return DynamicTagHelper.PopulateDynamicTags(text, TheMember);
				}

				return text;
			}
			catch (Exception e)
			{
				HandleError(e, false, path, lineNumber, memberName);
				return "";
			}
		}

		/// <summary>
		/// While Constants.ItWasOfflineOrNoServer is set, errors are dropped silently; otherwise
		/// they are logged and a generic toast is shown. A failure inside this handler is only
		/// logged.
		/// </summary>
		public void HandleError(Exception ex, bool isModal = false, [CallerFilePath] string path = "", [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "")
		{
			try
			{
				if (Constants.ItWasOfflineOrNoServer)
				{
					return;
				}

				Log.HandleError(ex, "", path, lineNumber, memberName);
				Util.ShowToast(Constants.UnhandledErrorMessage);
			}
			catch (Exception e)
			{
				Log.HandleError(e);
			}
		}

		/// <summary>
		/// These five pages open without a connection; any other target needs one, and an exception
		/// allows navigation.
		/// </summary>
		public bool CheckInternetAndAllowedOfflinePages(string targetPage)
		{
			try
			{
				if (targetPage == "Home" ||
						targetPage == "LoyaltyCard" ||
						targetPage == "SpendCard" ||
						targetPage == "ContactUs" ||
						targetPage == "TermsAndConditions")
				{
					return true;
				}
				return Util.HasInternetConnection(true, nameof(CheckInternetAndAllowedOfflinePages));
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return true;
			}
		}

		/// <summary>
		/// Compares store and installed versions by the parts before and after the first dot.
		/// Example: store 4.0, device 3.9 shows the out-of-date alert on every call. Store 3.2,
		/// device 3.1 with RemindMeLaterCount 10 prompts, since 10 % 5 == 0; accepting resets the
		/// count to 0 and opens the store, declining stores 11, so the next prompt comes at 15.
		/// </summary>
		public async Task CheckAppVersion(DisplayAlert outOfDateAlert, DisplayAlert newVersionAlert, string packageName, string countryCode)
		{
			try
			{
				Constants.IsFirstTime = false;
				var latestVersion = await Util.GetLatestVersionAvailableOnStores(packageName, countryCode);
				var deviceVersion = Util.GetAppVersion();
				Constants.AppStoreVersion = latestVersion;

				if (!string.IsNullOrEmpty(latestVersion) && latestVersion.Contains(".") && !string.IsNullOrEmpty(deviceVersion) && deviceVersion.Contains("."))
				{
					// A non-numeric part, or a version with nothing after the dot, throws here or
					// below and goes to HandleError with no preference updated.
					var latestMajorVersion = Convert.ToInt16(latestVersion.Split('.')[0]);
					var deviceMajorVersion = Convert.ToInt16(deviceVersion.Split('.')[0]);

					if (latestMajorVersion > deviceMajorVersion)
					{
						Pref.SetPreference("IsOutOfDate", true);

						await ShowOutOfDateVersionAlert(outOfDateAlert, Util.GetAppStoreUrl(packageName, countryCode));
					}
					else
					{
						Pref.SetPreference("IsOutOfDate", false);

						// This branch also runs when the major versions are equal or the device is
						// ahead; the minor parts are compared only when the majors are equal.
						var latestMinorVersion = Convert.ToInt16(latestVersion.Split('.')[1]);
						var deviceMinorVersion = Convert.ToInt16(deviceVersion.Split('.')[1]);

						int count = Pref.GetPreference("RemindMeLaterCount", 0);
						bool everyFifthLogin = ((count % 5) == 0);

						if (latestMajorVersion == deviceMajorVersion && latestMinorVersion > deviceMinorVersion && everyFifthLogin)
						{
							if (await PageDialogService.DisplayAlertAsync(newVersionAlert.Title,
																		  newVersionAlert.Message,
																		  newVersionAlert.AcceptButton,
																		  newVersionAlert.CancelButton))
							{
								Pref.SetPreference("RemindMeLaterCount", 0);

								await Util.OpenAppInStore(Util.GetAppStoreUrl(packageName, countryCode));
							}
							else
							{
								Pref.SetPreference("RemindMeLaterCount", count + 1);
							}
						}
						else
						{
							// The counter advances on each call that does not prompt, so it counts
							// checks rather than logins.
							Pref.SetPreference("RemindMeLaterCount", count + 1);
						}
					}
				}
				else
				{
					// Versions that cannot be read clear both flags; the log event is sent only
					// when no debugger is attached.
					Pref.SetPreference("IsOutOfDate", false);
					Pref.SetPreference("RemindMeLaterCount", 0);
					if (!System.Diagnostics.Debugger.IsAttached)
					{
						Log.HandleEventApiError("App Version Error", $"Failed to read App Versions. Store Version: '{latestVersion}' - App Version: '{deviceVersion}'");
					}
				}
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}

		/// <summary>
		/// Errors are logged directly rather than through HandleError, so no toast is shown.
		/// </summary>
		public async Task ShowOutOfDateVersionAlert(DisplayAlert outOfDateAlert, Uri appStoreUrl)
		{
			try
			{
				if (await PageDialogService.DisplayAlertAsync(outOfDateAlert.Title,
						outOfDateAlert.Message,
						outOfDateAlert.AcceptButton,
						outOfDateAlert.CancelButton))
				{
					await Util.OpenAppInStore(appStoreUrl);
				}
			}
			catch (Exception ex)
			{
				Log.HandleError(ex);
			}
		}

		/// <summary>
		/// Returns true only when the server confirms deletion. Cancelling the prompt, an empty
		/// password, no server or a failed response all return false.
		/// </summary>
		public async Task<bool> DeleteMyAccount(ResourcesDeleteMyAccount resources)
		{
			try
			{
				var result = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(resources.DeleteMyAccountText, resources.DeleteMyAccountTitle, resources.DeleteMyAccountConfirm, resources.ConfirmCancel, resources.DeleteMyAccountPlaceholder);
				if (result.Ok)
				{
					if (string.IsNullOrEmpty(result.Text))
					{
						Util.ShowToast(resources.DeleteMyAccountEmpty);
						return false;
					}
					else
					{
						// The using block closes the loading overlay on every return path inside
						// it.
						using (Acr.UserDialogs.UserDialogs.Instance.Loading(resources.BtnWaitText))
						{
							// Refreshes the member first; if the server cannot be reached,
							// NoServer stops the deletion before the request.
							await CheckInternetAndGetMemberAsync(false);
							if (NoServer)
							{
								return false;
							}

							var resp = await BaseService.DeleteMyAccountAsync(new MemberPassword { Password = result.Text });
							if (resp != null && resp.Success)
							{
								// Local app data is cleared only after the server reports success.
								Pref.ClearAppInfo();
								await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(resources.DeleteMyAccountSuccess, resources.DeleteMyAccountTitle, resources.ConfirmOk);
								return true;
							}
							else if (resp != null && resp.ErrorCode == "WS6")
							{
								Util.ShowToast(resources.ApiErrorWS6);
								return false;
							}
							else
							{
								Util.ShowToast(resources.DeleteMyAccountError);
								return false;
							}
						}
					}
				}
				return false;
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return false;
			}
		}

		/// <summary>
		/// Empty lifecycle and navigation hooks; subclasses override the ones they need.
		/// </summary>
		public virtual void Dispose()
		{
		}

		public virtual void Destroy()
		{
		}

		public virtual void OnNavigatedFrom(INavigationParameters parameters)
		{
		}

		public virtual void OnNavigatedTo(INavigationParameters parameters)
		{
		}

		public virtual void OnNavigating(INavigationParameters parameters)
		{
		}
	}
}
