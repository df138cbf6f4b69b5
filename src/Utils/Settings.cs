/*
 * Exposes persisted app preferences as static string properties, each read from and written to a
 * fixed key on every access. Most use the Settings plugin's platform store, while LastPassword
 * uses Xamarin.Essentials secure storage and blocks the caller until that asynchronous call
 * finishes. A key that was never written reads back as an empty string.
 */
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace XamarinTordaRioApp.Utils
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Fetched from the plugin on every access rather than cached in a field.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        /// <summary>
        /// These strings name values already stored on devices; renaming one makes its property
        /// read as empty until it is written again.
        /// </summary>
        const string LastUsernameKey = "last_username_key";
        const string LastPasswordKey = "last_password_key";
        const string LastDayKey = "last_day_key";
        const string SaveSessionKey = "save_session_key";
        const string SaveUserKey = "save_user_key";
        const string LanguageKey = "language_key";
        /// <summary>
        /// Default returned by every getter for a key that has never been written.
        /// </summary>
        static readonly string SettingsDefault = string.Empty;

        static readonly string notificationsKey = "notifications_key";
        static readonly string printerKey = "printer_key";
        static readonly string FCMTokenKey = "fcm_active_key";

        #region Setting Constants

        public static string LastUsername
        {
            get
            {
                return AppSettings.GetValueOrDefault(LastUsernameKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(LastUsernameKey, value);
            }
        }

        public static string LastPassword
        {
            get
            {
                // GetAsync yields null when nothing is stored, which maps to the empty default;
                // .Result blocks, and a failure surfaces wrapped in an AggregateException.
                return SecureStorage.GetAsync(LastPasswordKey).Result ?? SettingsDefault;
            }
            set
            {
                // Wait blocks until the store call completes, so a read right after this set sees
                // the new value.
                SecureStorage.SetAsync(LastPasswordKey, value).Wait();
            }
        }

        public static string LastDay
        {
            get
            {
                return AppSettings.GetValueOrDefault(LastDayKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(LastDayKey, value);
            }
        }

        public static string SaveSession
        {
            get
            {
                return AppSettings.GetValueOrDefault(SaveSessionKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SaveSessionKey, value);
            }
        }

        public static string SaveUser
        {
            get
            {
                return AppSettings.GetValueOrDefault(SaveUserKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SaveUserKey, value);
            }
        }
        public static string Language
        {
            get
            {
                return AppSettings.GetValueOrDefault(LanguageKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(LanguageKey, value);
            }
        }

        /// <summary>
        /// Get or set the Notification Key (Summary)
        /// </summary>
        public static string Notification
        {
            get
            {
                return AppSettings.GetValueOrDefault(notificationsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(notificationsKey, value);
            }
        }

        /// <summary>
        /// Get or set Printer name
        /// </summary>
        public static string PrinterName
        {
            get
            {
                return AppSettings.GetValueOrDefault(printerKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(printerKey, value);
            }
        }

        /// <summary>
        /// Kept in the ordinary plugin store under fcm_active_key, not in secure storage.
        /// </summary>
        public static string FCMToken
        {
            get
            {
                return AppSettings.GetValueOrDefault(FCMTokenKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(FCMTokenKey, value);
            }
        }

        #endregion

    }

}
