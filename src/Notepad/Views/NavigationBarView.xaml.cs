/*
 * Code-behind for the navigation bar. It exposes a FolderVisibility dependency property and a
 * RichTextBox reference, and hooks the view model's Loaded handler. It also handles the text
 * boxes: one that becomes visible gets all its text selected and takes focus. When one loses
 * focus, a synthetic Return key-down is raised on it, so whatever handles Return on the box also
 * runs when the user clicks away.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Notepad.ViewModels;
using NetPowerTools.Mvvm;

namespace Notepad.Views {
    /// <summary>
    /// NavigationBarView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class NavigationBarView : UserControl {
        public static readonly DependencyProperty FolderVisibilityProperty = DependencyProperty.Register(
            nameof(FolderVisibility),
            typeof(Visibility),
            typeof(NavigationBarView));

        public NavigationBarView() {
            InitializeComponent();
            // DataContext must already be a ViewModelBase when InitializeComponent returns, or the
            // cast throws.
            Loaded += ((ViewModelBase)DataContext).Loaded;
        }

        public RichTextBox RichTextBox { get; set; }

        public Visibility FolderVisibility {
            get => (Visibility)GetValue(FolderVisibilityProperty);
            set => SetValue(FolderVisibilityProperty, value);
        }

        private void TextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            var textBox = sender as TextBox;
            if (textBox.Visibility == Visibility.Visible) {
                textBox.SelectAll();
                textBox.Focus();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e) {
            try {
                var textBox = sender as TextBox;
                // Any exception from building or raising the synthetic key event is swallowed,
                // e.g. when the box has no presentation source.
                textBox.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual(textBox), 0, Key.Return) {
                    RoutedEvent = Keyboard.KeyDownEvent
                });
            } catch {
                //ignore
            }
        }
    }
}
