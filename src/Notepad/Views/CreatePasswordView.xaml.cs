/*
 * Password creation dialog, owned by the main window, which can be dragged by pressing anywhere on
 * it.
 */
using System.Windows;
using System.Windows.Input;
using NetPowerTools.Mvvm;

namespace Notepad.Views {
    /// <summary>
    /// CreatePasswordView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class CreatePasswordView : Window {
        public CreatePasswordView() {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            // After InitializeComponent, DataContext must already be a ViewModelBase, or this cast
            // throws.
            Loaded += ((ViewModelBase)DataContext).Loaded;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }
    }
}
