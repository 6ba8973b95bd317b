/*
 * Stores the app's settings as appSettings entries in config.xml under the user's local
 * application data folder, reopening the file on every read and write instead of caching it. The
 * two password properties pass their values through DESHelper with a fixed 8-character key, so the
 * file holds Base64 ciphertext for them. ReadValue gives null on any failure, and WriteValue
 * swallows errors unless a debugger is attached.
 */
using Helpers;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace Notepad.Modes
{
    internal class ConfigHelper
    {
        private const string EncryptionKey = "EVLETECN";
        private static readonly string ConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"WMNotepad\config.xml");

        #region Property

        public static string Language { get => ReadValue("Language"); set => WriteValue("Language", value); }

        /// <summary>
        /// The value is stored as True or False text from bool.ToString; a missing or unreadable
        /// value compares unequal to TrueString and reads as false.
        /// </summary>
        public static bool NotPromptUpload { get => ReadValue("NotPromptUpload") == bool.TrueString; set => WriteValue("NotPromptUpload", value.ToString()); }

        public static string EncryptionPassword
        {
            get
            {
                string encodedValue = ReadValue(nameof(EncryptionPassword));
                if (string.IsNullOrWhiteSpace(encodedValue))
                {
                    return null;
                }
                // Outside a debugger this returns null, not an exception, when the stored text
                // isn't valid ciphertext for this key.
                return DESHelper.Decrypt(encodedValue, EncryptionKey);
            }
            set
            {
                // A null value makes Encrypt return null outside a debugger, and that null is what
                // gets written.
                value = DESHelper.Encrypt(value, EncryptionKey);
                WriteValue(nameof(EncryptionPassword), value);
            }
        }

        public static string EncryptionPasswordPrompt
        {
            get
            {
                string encodedValue = ReadValue(nameof(EncryptionPasswordPrompt));
                if (string.IsNullOrWhiteSpace(encodedValue))
                {
                    return null;
                }
                return DESHelper.Decrypt(encodedValue, EncryptionKey);
            }
            set
            {
                value = DESHelper.Encrypt(value, EncryptionKey);
                WriteValue(nameof(EncryptionPasswordPrompt), value);
            }
        }

        private static string ReadValue(string key)
        {
            try
            {
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap { ExeConfigFilename = ConfigPath };
                Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                // The ?. turns a missing key into null instead of a NullReferenceException.
                return configuration.AppSettings.Settings[key]?.Value;
            }
            catch
            {
                return null;
            }
        }

        private static void WriteValue(string key, string value)
        {
            try
            {
                ExeConfigurationFileMap exeConfiguration = new ExeConfigurationFileMap { ExeConfigFilename = ConfigPath };
                Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(exeConfiguration, ConfigurationUserLevel.None);
                if (configuration.AppSettings.Settings[key] == null)
                {
                    configuration.AppSettings.Settings.Add(key, value);
                }
                else
                {
                    configuration.AppSettings.Settings[key].Value = value;
                }
                // ForceSave makes Save write the appSettings section even when the configuration
                // system doesn't see it as changed.
                configuration.AppSettings.SectionInformation.ForceSave = true;
                configuration.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                {
                    throw;
                }
            }
        }

        #endregion
    }
}
