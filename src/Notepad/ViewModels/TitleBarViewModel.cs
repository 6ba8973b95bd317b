/*
 * Backs the custom title bar. Window commands act directly on Application.Current.MainWindow, and
 * the others open the settings menu, the user and VIP dialogs, or start a batch upload. After the
 * user and VIP dialogs complete, a usage event is sent through LantanexHelper. IsMaximize follows
 * the window state through a SizeChanged handler added in Loaded, so it is only updated once the
 * view has loaded.
 */
using NetPowerCommon.Models;
using NetPowerPay;
using NetPowerPay.Models;
using NetPowerTools.Helpers;
using NetPowerTools.Mvvm;
using Notepad.Properties;
using Notepad.Views;
using System;
using System.Windows;
using Helpers;

namespace Notepad.ViewModels
{
    internal sealed class TitleBarViewModel : ViewModelBase
    {
        public RelayCommand CloseCommand { get; }
        public RelayCommand MaximizeCommand { get; }
        public RelayCommand MinimizeCommand { get; }
        public RelayCommand EvaluateCommand { get; }
        public RelayCommand OpenSettingCommand { get; }
        public RelayCommand TopMostCommand { get; }
        public RelayCommand ShowUserInfoCommand { get; }
        public RelayCommand ShowBuyVipCommand { get; }
        public RelayCommand BatchUploadCommand { get; }

        /// <summary>
        /// One SettingsMenu instance is reused, and OpenSetting only sets its IsOpen.
        /// </summary>
        private readonly SettingsMenu SettingsMenu = new SettingsMenu();

        public TitleBarViewModel()
        {
            CloseCommand = new RelayCommand(Close);
            MaximizeCommand = new RelayCommand(Maximize);
            MinimizeCommand = new RelayCommand(Minimize);
            EvaluateCommand = new RelayCommand(PackageHelper.OpenEvalutePageInStore);
            OpenSettingCommand = new RelayCommand(OpenSetting);
            TopMostCommand = new RelayCommand(SetTopMost);
            ShowUserInfoCommand = new RelayCommand(ShowUserInfo);
            ShowBuyVipCommand = new RelayCommand(ShowBuyVip);
            BatchUploadCommand = new RelayCommand(BatchUpload);
        }

        /// <summary>
        /// The store rating entry shows only when UwpHelper reports a UWP environment.
        /// </summary>
        public bool ShowEvaluate => UwpHelper.IsUWPEnvironment;

        private bool isMaximize;
        /// <summary>
        /// Maximize does not set IsMaximize. The SizeChanged handler from Loaded updates it when
        /// the state change resizes the window.
        /// </summary>
        public bool IsMaximize
        {
            get => isMaximize;
            set => Set(ref isMaximize, value);
        }

        private void Close() => Application.Current.MainWindow.Close();

        private void Maximize()
        {
            var mainWindow = Application.Current.MainWindow;

            // A maximized window goes back to Normal, and any other state, including Minimized,
            // becomes Maximized.
            if (mainWindow.WindowState == WindowState.Maximized)
            {
                mainWindow.WindowState = WindowState.Normal;
            }
            else
            {
                mainWindow.WindowState = WindowState.Maximized;
            }
        }

        private void Minimize() => Application.Current.MainWindow.WindowState = WindowState.Minimized;

        private void OpenSetting() => SettingsMenu.IsOpen = true;

        private void SetTopMost()
        {
            var mainWindow = Application.Current.MainWindow;
            mainWindow.Topmost = !mainWindow.Topmost;
        }

        private async void ShowUserInfo()
        {
            await PayManager.ShowUserInfoAsync();
            // The usage event is sent only after the user info dialog's task completes.
            await LantanexHelper.UploadInfo("打开用户信息界面");
        }

        private async void ShowBuyVip()
        {
            await PayManager.ShowBuyVipAsync(true);
            await LantanexHelper.UploadInfo("打开VIP界面");
        }

        /// <summary>
        /// This is static so UploadPromptViewModel can start the same upload. Non-VIP users get
        /// nothing. For VIP users, it finds the NavigationBarView in the main window's visual tree
        /// and calls its view model's BatchUpload.
        /// </summary>
        public static async void BatchUpload()
        {
            if (await PayManager.IsVipNowAsync())
            {
                var mainWindow = Application.Current.MainWindow;
                var navBarView = UIChildFinder.FindVisualChild<NavigationBarView>(mainWindow);
                var navBarVM = navBarView.DataContext as NavigationBarViewModel;
                navBarVM.BatchUpload();
                await LantanexHelper.UploadInfo("一键上传");
            }
        }

        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
            var mainWindow = Application.Current.MainWindow;
            // Without a main window no handler is added, so IsMaximize stays false.
            if (mainWindow == null) return;
            mainWindow.SizeChanged += (object obj, SizeChangedEventArgs args) =>
            {
                IsMaximize = mainWindow.WindowState == WindowState.Maximized;
            };
        }
    }
}
