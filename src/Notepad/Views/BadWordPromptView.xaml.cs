/*
 * Modal notice owned by the main window, so it stays above it; OK just closes it.
 */
using System.Windows;

namespace Notepad.Views {
    /// <summary>
    /// BadWordPromptView.xaml 的交互逻辑: 笔记含违规词未上传的提示
    /// </summary>
    public sealed partial class BadWordPromptView : Window {
        public BadWordPromptView() {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        private void ClickOK(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
