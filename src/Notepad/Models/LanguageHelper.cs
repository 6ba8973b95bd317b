/*
 * Chooses and applies the UI language. Languages maps each supported culture code to its native
 * display name. InitLanguage takes the saved language, or else maps the OS UI language to one of
 * those codes, and hands it to SwitchTo. SwitchTo switches the app's own resources first and then
 * the pay and common modules.
 */
using NetPowerCommon;
using NetPowerPay;
using Notepad.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace Notepad.Models
{
    internal static class LanguageHelper
    {
        /// <summary>
        /// The keys are the culture codes that InitLanguage produces and SwitchTo receives, and the
        /// values are names written in each language itself.
        /// </summary>
        public static readonly Dictionary<string, string> Languages = new Dictionary<string, string>()
        {
            { "de-DE","Deutsch"},
            { "en-US","English"},
            { "es-ES","Español"},
            { "fr-FR","Français"},
            { "ja-JP","日本語"},
            { "ko-KR","한국어"},
            { "pt-PT","Português"},
            { "ru-RU","Русский"},
            { "th-TH","ไทย"},
            { "vi-VN","Tiếng Việt"},
            { "zh-CN","简体中文"}
        };

        /// <summary>
        /// The pay and common modules are switched after the app's own resources, each with the
        /// same culture code.
        /// </summary>
        public static void SwitchTo(string languageName)
        {
            //字典、记录设置与区域代码
            Modes.LanguageHelper.SwitchTo(languageName);

            //内置子模块语言同步切换
            PayManager.SwitchLanguage(languageName);
            CommonHelper.SwitchLanguage(languageName);
        }

        public static void InitLanguage()
        {
            // A saved language is used as stored, without being checked against Languages.
            string culture = Modes.ConfigHelper.Language;
            if (string.IsNullOrWhiteSpace(culture))
            {
                // Only the two-letter part of the OS UI culture is used, so regional variants
                // collapse. For example, pt-BR gives pt and then pt-PT, and zh-TW gives zh and
                // then zh-CN.
                culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                switch (culture)
                {
                    case "de":
                        culture = "de-DE";
                        break;
                    case "en":
                        culture = "en-US";
                        break;
                    case "es":
                        culture = "es-ES";
                        break;
                    case "fr":
                        culture = "fr-FR";
                        break;
                    case "ja":
                        culture = "ja-JP";
                        break;
                    case "ko":
                        culture = "ko-KR";
                        break;
                    case "pt":
                        culture = "pt-PT";
                        break;
                    case "ru":
                        culture = "ru-RU";
                        break;
                    case "th":
                        culture = "th-TH";
                        break;
                    case "vi":
                        culture = "vi-VN";
                        break;
                    case "zh":
                        culture = "zh-CN";
                        break;
                    // Any other language falls back to en-US, so every code produced by this
                    // switch is a key in Languages.
                    default:
                        culture = "en-US";
                        break;
                }
            }
            SwitchTo(culture);
        }
    }
}
