/*
 * Title bar control whose code only attaches the view model's Loaded handler, so DataContext must
 * be a ViewModelBase.
 */
using System.Windows.Controls;
using NetPowerTools.Mvvm;

namespace Notepad.Views {
    /// <summary>
    /// TitleBarView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class TitleBarView : UserControl {
        public TitleBarView() {
            InitializeComponent();
            Loaded += ((ViewModelBase)DataContext).Loaded;
        }
    }
}
