// Stand-in for the maker's NetPowerTools.Helpers library: a content filter with a short word list,
// and plain stand-ins for the reporting services and the packaging check.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace NetPowerTools.Helpers
{
    public static class BadWordHelper
    {
        private static readonly string[] BadWords = { "fuck", "shit", "bitch", "porn", "赌博", "色情", "毒品" };

        public static bool HasBadWord(string text)
        {
            return !string.IsNullOrEmpty(text)
                && BadWords.Any(word => text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }

    /// <summary>Reporting service stand-in: the report goes to the trace output only.</summary>
    public static class CamoryHelper
    {
        public static Task UploadInfo(string action, string arg1, string arg2, string arg3, string arg4, string result)
        {
            Trace.WriteLine($"Camory: {action} {arg1} {arg2} {arg3} {arg4} {result}");
            return Task.CompletedTask;
        }
    }

    /// <summary>Reporting service stand-in: the report goes to the trace output only.</summary>
    public static class LantanexHelper
    {
        public static Task UploadInfo(string text)
        {
            Trace.WriteLine("Lantanex: " + text);
            return Task.CompletedTask;
        }
    }

    public static class UwpHelper
    {
        /// <summary>This build is not a store package.</summary>
        public static bool IsUWPEnvironment => false;
    }
}
