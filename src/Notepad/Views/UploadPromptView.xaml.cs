/*
 * Upload prompt window owned by the application's main window, so it stays above that window, with
 * the view model's Loaded handler attached.
 */
using System.Windows;
using System.Windows.Input;
using NetPowerTools.Mvvm;

namespace Notepad.Views {
    /// <summary>
    /// UploadPromptView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class UploadPromptView : Window {

        public UploadPromptView() {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            Loaded += ((ViewModelBase)DataContext).Loaded;
        }

        /// <summary>
        /// 窗口标题栏重载
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            // Pressing the left button on any area not handled by a child starts DragMove, so the
            // whole window can be dragged.
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }
    }
}
