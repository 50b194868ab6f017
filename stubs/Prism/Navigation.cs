// Stand-in for Prism's navigation and dialog contracts (Prism.Forms 7.2 shape): only the members this app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public enum NavigationMode { Back, New, Forward, Refresh }

    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        int Count { get; }
        T GetValue<T>(string key);
    }

    public class NavigationParameters : INavigationParameters
    {
        readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));
        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);
        public int Count => _entries.Count;

        public T GetValue<T>(string key)
        {
            foreach (var entry in _entries)
                if (entry.Key == key)
                    return entry.Value is T value ? value : entry.Value == null ? default : (T)Convert.ChangeType(entry.Value, typeof(T));
            return default;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class NavigationParametersExtensions
    {
        internal const string NavigationModeKey = "__NavigationMode";

        /// <summary>
        /// When the parameters are null or lack the mode key, this stub gives New, whereas Prism
        /// throws because the navigation mode is unavailable. The mode is also an ordinary entry
        /// here, so it counts in Count and appears when the parameters are enumerated.
        /// </summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
            => parameters != null && parameters.ContainsKey(NavigationModeKey) ? parameters.GetValue<NavigationMode>(NavigationModeKey) : NavigationMode.New;
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware { }

    public interface IDestructible
    {
        void Destroy();
    }

    public interface IMasterDetailPageOptions
    {
        bool IsPresentedAfterNavigation { get; }
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated = true);
        Task<INavigationResult> GoBackAsync();
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
    }
}

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);
        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }
}
