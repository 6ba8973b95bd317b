/*
 * Toolbar control that attaches the view model's Loaded handler at construction and exposes a
 * settable RichTextBox reference to a RichTextBoxView editor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using NetPowerTools.Mvvm;

namespace Notepad.Views {
    /// <summary>
    /// ToolBarView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class ToolBarView : UserControl {
        public ToolBarView() {
            InitializeComponent();
            Loaded += ((ViewModelBase)DataContext).Loaded;
        }

        public RichTextBoxView RichTextBox { get; set; }
    }
}
