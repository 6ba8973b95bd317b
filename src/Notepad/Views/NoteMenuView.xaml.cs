/*
 * Context menu for notes; its constructor only wires the view model's Loaded handler, so
 * DataContext must be a ViewModelBase.
 */
using System.Windows;
using System.Windows.Controls;
using NetPowerTools.Mvvm;

namespace Notepad.Views {
    /// <summary>
    /// NoteMenuView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class NoteMenuView : ContextMenu {
        public NoteMenuView() {
            InitializeComponent();
            Loaded += ((ViewModelBase)DataContext).Loaded;
        }
    }
}
