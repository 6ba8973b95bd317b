/*
 * Has no code beyond its markup and being owned by the main window.
 */
using System.Windows;

namespace Notepad.Views {
    /// <summary>
    /// LoadingView.xaml 的交互逻辑: 耗时操作期间显示的模态窗口
    /// </summary>
    public sealed partial class LoadingView : Window {
        public LoadingView() {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
