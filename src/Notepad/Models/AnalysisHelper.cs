/*
 * Sets up two analytics services at launch and then sends every unhandled exception and payment
 * result to them. StartAnalysis reports the launch with version and install/update times,
 * initializes the Google service, and hooks the dispatcher, task and AppDomain exception events
 * plus the two pay-module callbacks. Only after all hooks are in place does it call
 * AnalysisServices.Start. ReportException is the shared sink. It flattens the text into one line
 * and, under a debugger, shows it locally instead of sending it.
 */
using NetPowAnalysisUnite;
using NetPowerCommon;
using NetPowerCommon.Models;
using NetPowerPay;
using GoogleAnalysis.Shared;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using NetPowAnalysisUnite.MsgModels;
using NetPowerPay.Models;

namespace Notepad.Models
{
    /// <summary>
    /// 数据分析类
    /// </summary>
    internal static class AnalysisHelper
    {
        public static readonly PackageChannel PackageChannel = PackageChannel.MSStore;
        /// <summary>
        /// Two libraries each define a DataServicesPlatform enum, so each field names its
        /// namespace. The NetPower value goes to the launch report and the Google value to
        /// AnalysisServices.Init.
        /// </summary>
        public static readonly NetPowAnalysisUnite.DataServicesPlatform NetPowerPlatform = NetPowAnalysisUnite.DataServicesPlatform.Tencent;
        public static readonly GoogleAnalysis.Shared.DataServicesPlatform GooglePlatform = GoogleAnalysis.Shared.DataServicesPlatform.Tencent;

        /// <summary>
        /// Each call subscribes every handler again, so calling it twice would report each
        /// exception twice. Install and update times are passed as Unix milliseconds.
        /// </summary>
        public static void StartAnalysis()
        {
            //初始化
            NetPowAnalysisManager.ReportAppLaunch(
                CommonHelper.CurrentPackage.NetPowerAnalysisAppName,
                PackageHelper.CurrentVersion,
                NetPowerPlatform,
                new DateTimeOffset(PackageHelper.FirstInstallTime).ToUnixTimeMilliseconds(),
                new DateTimeOffset(PackageHelper.LastUpdateTime).ToUnixTimeMilliseconds(),
                CommonHelper.CurrentPackage.NetPowerAnalysisDBFolderName);

            AnalysisServices.Init(
                CommonHelper.CurrentPackage.GoogleAnalysisTID,
                CommonHelper.CurrentPackage.GoogleAnalysisAppName,
                PackageHelper.CurrentVersion,
                GooglePlatform);

            //异常捕捉
            Application.Current.DispatcherUnhandledException += (sender, e) =>
            {
                ReportException(e.Exception, "捕获线程内未处理异常");
                // Marking the dispatcher exception handled keeps the application running after the
                // report.
                e.Handled = true;
            };

            TaskScheduler.UnobservedTaskException += (sender, e) =>
            {
                ReportException(e.Exception, "捕获Task线程内未处理异常");
                // SetObserved marks the task exception as observed once it has been reported.
                e.SetObserved();
            };

            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                string info = "捕获非UI线程未处理异常";
                // IsTerminating is true when the process will end after this handler, so the
                // report text says so.
                if (e.IsTerminating)
                {
                    info += "\r\n程序发生致命错误，将终止";
                }

                if (e.ExceptionObject is Exception ex)
                {
                    // A Win32Exception from a non-UI thread is dropped without any report.
                    if (ex is Win32Exception)
                    {
                        return;
                    }
                    ReportException(ex, info);
                }
                else
                {
                    // A thrown object that is not an Exception is wrapped so the shared reporter
                    // always receives an Exception.
                    ReportException(new Exception(e.ExceptionObject?.ToString()), info);
                }
            };

            //支付错误日志
            PayManager.ReportExcetionAction += (ex) => ReportException(ex, "捕获支付模块内异常");

            //支付日志
            PayManager.ReportPayResultAction += (PayResult result) =>
            {
                // A VipType not listed in the switch leaves the enum's default value as the
                // reported category.
                var eCat = default(PurchaseEventParamModel.PurchaseCategory);
                switch (result.VipType)
                {
                    case VipType.Lifelong: eCat = PurchaseEventParamModel.PurchaseCategory.LifeLong; break;
                    case VipType.OneMonth: eCat = PurchaseEventParamModel.PurchaseCategory.OneMonth; break;
                    case VipType.OnceMonth: eCat = PurchaseEventParamModel.PurchaseCategory.OnceMonth; break;
                    case VipType.CustomizeMonth: eCat = PurchaseEventParamModel.PurchaseCategory.NMonth; break;
                    case VipType.CustomizeDay: eCat = PurchaseEventParamModel.PurchaseCategory.NDay; break;
                }

                NetPowAnalysisManager.ReportPurchase(eCat, (int)result.Price * 100, result.Unit, result.PayWay.ToString(), result.OrderNo);
            };

            //开启统计功能
            AnalysisServices.Start();
        }

        /// <summary>
        /// 报告异常
        /// </summary>
        private static void ReportException(Exception exception, string info = null)
        {
            // With a null exception, the text is just the info line followed by a line break.
            var text = info + "\r\n" + exception?.ToString();
            // Replacing \r\n before \n turns each Windows line break into one separator. For
            // example, "a\r\nb\nc" becomes "a------b------c".
            text = text.Replace("\r\n", "------").Replace("\n", "------");
            // With a debugger attached, the text is printed and shown in a message box, and
            // nothing is sent to either service.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                Console.WriteLine(text);
                MessageBox.Show(text);
                return;
            }
            AnalysisServices.SendExceptionTrack(text);
            // The Google service gets the flattened text, while the NetPower service gets the raw
            // exception object.
            NetPowAnalysisManager.ReportFormalException(exception);
        }
    }
}
