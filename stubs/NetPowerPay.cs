// Stand-in for the maker's NetPowerPay billing and sign-in library. Nobody is ever signed in and
// nobody is a member: only a test's own call sets CurrentUser or IsVip.
using System;
using System.Threading.Tasks;
using System.Windows;
using NetPowerPay.Models;

namespace NetPowerPay
{
    public static class PayManager
    {
        public static UserInfo CurrentUser { get; set; }

        public static bool IsVip { get; set; }

        public static string Language { get; private set; }

        public static Action<Exception> ReportExcetionAction { get; set; }

        public static Action<PayResult> ReportPayResultAction { get; set; }

        public static void SwitchLanguage(string languageName)
        {
            Language = languageName;
        }

        public static Task<bool> TryLoadUserInfoAsync()
        {
            return Task.FromResult(CurrentUser != null);
        }

        public static Task<bool> IsVipNowAsync(bool showPromptView = false, bool askLogin = false)
        {
            var isVip = CurrentUser != null && IsVip;
            if (!isVip && showPromptView)
            {
                MessageBox.Show("This feature is for members; sign-in and purchases are not available in this build.");
            }
            return Task.FromResult(isVip);
        }

        public static Task ShowUserInfoAsync()
        {
            MessageBox.Show(CurrentUser == null ? "Not signed in: sign-in is not available in this build." : CurrentUser.DisplayName);
            return Task.CompletedTask;
        }

        public static Task ShowBuyVipAsync(bool askLogin)
        {
            MessageBox.Show("Purchases are not available in this build.");
            return Task.CompletedTask;
        }
    }
}

namespace NetPowerPay.Models
{
    public enum LoginWay
    {
        Account,
        WeChat,
    }

    public enum VipType
    {
        Lifelong,
        OneMonth,
        OnceMonth,
        CustomizeMonth,
        CustomizeDay,
    }

    public class UserInfo
    {
        public LoginWay LoginWay { get; set; }
        public string UserID { get; set; }
        public string DisplayName { get; set; }
    }

    public class PayResult
    {
        public VipType VipType { get; set; }
        public double Price { get; set; }
        public string Unit { get; set; }
        public string PayWay { get; set; }
        public string OrderNo { get; set; }
    }
}
