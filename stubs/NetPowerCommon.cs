// Stand-in for the maker's NetPowerCommon library: the package's names and version for the
// analytics stand-ins, and the store review page, which only a store package has.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace NetPowerCommon
{
    public class PackageInfo
    {
        public string NetPowerAnalysisAppName { get; set; }
        public string NetPowerAnalysisDBFolderName { get; set; }
        public string GoogleAnalysisTID { get; set; }
        public string GoogleAnalysisAppName { get; set; }
    }

    public static class CommonHelper
    {
        public static PackageInfo CurrentPackage { get; } = new PackageInfo
        {
            NetPowerAnalysisAppName = "Notepad",
            NetPowerAnalysisDBFolderName = "WMNotepad",
            GoogleAnalysisTID = string.Empty,
            GoogleAnalysisAppName = "Notepad",
        };

        public static string Language { get; private set; }

        public static void SwitchLanguage(string languageName)
        {
            Language = languageName;
        }
    }
}

namespace NetPowerCommon.Models
{
    public enum PackageChannel
    {
        MSStore,
    }

    public static class PackageHelper
    {
        private static Assembly Entry => Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

        private static string EntryPath => Entry.Location;

        public static string CurrentVersion => Entry.GetName().Version.ToString();

        public static DateTime FirstInstallTime => File.GetCreationTime(EntryPath);

        public static DateTime LastUpdateTime => File.GetLastWriteTime(EntryPath);

        /// <summary>Store stand-in: this build is not a store package, so there is no review page.</summary>
        public static void OpenEvalutePageInStore()
        {
            Trace.WriteLine("Store: no review page outside a store package.");
        }
    }
}
