// Stand-in for Xamarin.Essentials' Preferences, SecureStorage and FileSystem: values live in files of
// the app's data folder (the Personal folder, as on Android), so they survive a restart of the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>A key/value file: one "key=value" line each, both escaped.</summary>
    class KeyValueFile
    {
        readonly string _name;
        readonly object _lock = new object();

        public KeyValueFile(string name) { _name = name; }

        string Path => System.IO.Path.Combine(FileSystem.AppDataDirectory, _name);

        Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (!File.Exists(Path)) return values;
            foreach (var line in File.ReadAllLines(Path))
            {
                var split = line.IndexOf('=');
                if (split > 0)
                    values[Uri.UnescapeDataString(line.Substring(0, split))] = Uri.UnescapeDataString(line.Substring(split + 1));
            }
            return values;
        }

        void Write(Dictionary<string, string> values)
            => File.WriteAllLines(Path, values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value ?? "")));

        public string Get(string key) { lock (_lock) return Read().TryGetValue(key, out var value) ? value : null; }

        public void Set(string key, string value)
        {
            lock (_lock) { var values = Read(); values[key] = value; Write(values); }
        }

        public void Remove(string key)
        {
            lock (_lock) { var values = Read(); if (values.Remove(key)) Write(values); }
        }

        public void Clear() { lock (_lock) if (File.Exists(Path)) File.Delete(Path); }
    }

    public static class Preferences
    {
        static readonly KeyValueFile Store = new KeyValueFile("preferences.txt");

        public static string Get(string key, string defaultValue) => Store.Get(key) ?? defaultValue;
        public static bool Get(string key, bool defaultValue) => bool.TryParse(Store.Get(key), out var value) ? value : defaultValue;
        public static int Get(string key, int defaultValue) => int.TryParse(Store.Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
        public static double Get(string key, double defaultValue) => double.TryParse(Store.Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

        /// <summary>A null value removes the key, as on the device.</summary>
        public static void Set(string key, string value) { if (value == null) Store.Remove(key); else Store.Set(key, value); }
        public static void Set(string key, bool value) => Store.Set(key, value.ToString());
        public static void Set(string key, int value) => Store.Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, double value) => Store.Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static void Remove(string key) => Store.Remove(key);
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values are kept as plain escaped text in a file, not encrypted with the platform's key
        /// store as the library does.
        /// </summary>
        static readonly KeyValueFile Store = new KeyValueFile("securestorage.txt");

        public static Task<string> GetAsync(string key) => Task.FromResult(Store.Get(key));
        /// <summary>
        /// A null value is kept here and reads back as an empty string; Xamarin.Essentials throws
        /// ArgumentNullException for a null value.
        /// </summary>
        public static Task SetAsync(string key, string value) { Store.Set(key, value); return Task.CompletedTask; }
        public static void RemoveAll() => Store.Clear();
    }
}
