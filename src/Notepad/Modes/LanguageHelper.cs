/*
 * Chooses and applies the UI language by pointing the application's first merged resource
 * dictionary at a per-language XAML file, and remembers the choice in ConfigHelper. InitLanguage
 * takes the saved code, or else maps the current UI culture to a supported code, and hands it to
 * SwitchTo, which saves it back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace Notepad.Modes
{
    class LanguageHelper
    {
        public static string SelectedRegionCode { get; private set; }

        /// <summary>
        /// Maps each supported region code to the language's own name for itself; every code
        /// InitLanguage can produce is a key here.
        /// </summary>
        public static readonly Dictionary<string, string> Languages = new Dictionary<string, string>
        {
            { "de-DE","Deutsch" },
            { "en-US","English" },
            { "es-ES","Español" },
            { "fr-FR","Français" },
            { "ja-JP","日本語" },
            { "ko-KR","한국어" },
            { "pt-PT","Português" },
            { "ru-RU","Русский" },
            { "th-TH","ไทย" },
            { "vi-VN","Tiếng Việt" },
            { "zh-CN","简体中文" },
        };

        public static void SwitchTo(string regionCode)
        {
            string path = $"Resources/Languages/{regionCode}.xaml";
            // MergedDictionaries[0] is taken to be the language dictionary; the indexer throws if
            // the application has no merged dictionaries.
            ResourceDictionary resource = Application.Current.Resources.MergedDictionaries[0];
            if (!path.Equals(resource.Source.ToString()))
            {
                // The Uri is relative with a ../ prefix, so de-DE gives
                // ../Resources/Languages/de-DE.xaml; assigning Source reloads the dictionary, and
                // resource lookups then find the new language.
                path = $"../{path}";
                resource.Source = new Uri(path, UriKind.Relative);
            }
            SelectedRegionCode = regionCode;
            ConfigHelper.Language = regionCode;
        }

        /// <summary>
        /// 初始化语言
        /// </summary>
        public static void InitLanguage()
        {
            string regionCode = ConfigHelper.Language;
            if (string.IsNullOrWhiteSpace(regionCode))
            {
                // Only the first two letters decide the result: pt-BR becomes pt-PT, zh-TW becomes
                // zh-CN, and an unlisted language such as it-IT falls back to en-US.
                regionCode = CultureInfo.CurrentUICulture.Name;
                // 这几个语言不分地区, 本地字典没地区之分
                switch (regionCode.Substring(0, 2))
                {
                    case "de":
                        regionCode = "de-DE";
                        break;
                    case "en":
                        regionCode = "en-US";
                        break;
                    case "es":
                        regionCode = "es-ES";
                        break;
                    case "fr":
                        regionCode = "fr-FR";
                        break;
                    case "ja":
                        regionCode = "ja-JP";
                        break;
                    case "ko":
                        regionCode = "ko-KR";
                        break;
                    case "pt":
                        regionCode = "pt-PT";
                        break;
                    case "ru":
                        regionCode = "ru-RU";
                        break;
                    case "th":
                        regionCode = "th-TH";
                        break;
                    case "vi":
                        regionCode = "vi-VN";
                        break;
                    case "zh":
                        regionCode = "zh-CN";
                        break;
                    default:
                        regionCode = "en-US";
                        break;
                }
            }
            SwitchTo(regionCode);
        }
    }
}
