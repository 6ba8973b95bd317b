/*
 * Starts the program. A second instance shuts down before anything else runs; otherwise analysis
 * and languages are set up before the main window is created and shown.
 */
using System.Windows;
using Helpers;
using Notepad.Models;

namespace Notepad {
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application {
        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
            // 只允许运行一个实例
            if (SingleInstance.IsRunning()) {
                Shutdown();
                return;
            }
            AnalysisHelper.StartAnalysis();
            LanguageHelper.InitLanguage();
            new MainWindow().Show();
        }
    }
}
