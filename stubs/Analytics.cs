// Stand-ins for the maker's analytics libraries (NetPowAnalysisUnite and GoogleAnalysis): the
// reports go to the trace output only.
using System;
using System.Diagnostics;
using NetPowAnalysisUnite.MsgModels;

namespace NetPowAnalysisUnite
{
    public enum DataServicesPlatform
    {
        Tencent,
    }

    public static class NetPowAnalysisManager
    {
        public static void ReportAppLaunch(string appName, string version, DataServicesPlatform platform, long firstInstallTime, long lastUpdateTime, string dbFolderName)
        {
            Trace.WriteLine($"Launch: {appName} {version} {platform} {firstInstallTime} {lastUpdateTime} {dbFolderName}");
        }

        public static void ReportPurchase(PurchaseEventParamModel.PurchaseCategory category, int price, string unit, string payWay, string orderNo)
        {
            Trace.WriteLine($"Purchase: {category} {price} {unit} {payWay} {orderNo}");
        }

        public static void ReportFormalException(Exception exception)
        {
            Trace.WriteLine("Exception: " + exception);
        }
    }
}

namespace NetPowAnalysisUnite.MsgModels
{
    public class PurchaseEventParamModel
    {
        public enum PurchaseCategory
        {
            LifeLong,
            OneMonth,
            OnceMonth,
            NMonth,
            NDay,
        }
    }
}

namespace GoogleAnalysis.Shared
{
    public enum DataServicesPlatform
    {
        Tencent,
    }

    public static class AnalysisServices
    {
        public static void Init(string trackingId, string appName, string version, DataServicesPlatform platform)
        {
            Trace.WriteLine($"Analysis: {trackingId} {appName} {version} {platform}");
        }

        public static void Start()
        {
            Trace.WriteLine("Analysis: started");
        }

        public static void SendExceptionTrack(string text)
        {
            Trace.WriteLine("Analysis exception: " + text);
        }
    }
}
