/*
 * Rich text editor that zooms with Ctrl plus the mouse wheel while Scalable is true. It exposes
 * Scale and Scalable with change notification for bindings. Each wheel event changes Scale by 0.1,
 * and the result is applied as a LayoutTransform. Without Ctrl, or with scaling turned off, the
 * wheel behaves as usual.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Notepad.Views {
    /// <summary>
    /// RichTextBoxView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class RichTextBoxView : RichTextBox, INotifyPropertyChanged {

        private double scale = 1;
        private bool scalable = true;

        public RichTextBoxView() {
            InitializeComponent();
        }

        /// <summary>
        /// 属性通知方法
        /// </summary>
        /// <param name="propertyName"></param>
        private void RaisePropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 缩放比例
        /// </summary>
        public double Scale {
            get => scale;
            set {
                // Clamps to the range 0.5 to 4 and rounds to one decimal place, e.g. 1.0 + 0.1 =
                // 1.1000000000000001 is stored as 1.1, and 4.0 + 0.1 stays at 4; the notification
                // fires even when the value is unchanged.
                value = value > 4 ? 4 : value;
                value = value < 0.5 ? 0.5 : value;
                value = System.Math.Round(value, 1);
                scale = value;
                RaisePropertyChanged(nameof(Scale));
            }
        }

        /// <summary>
        /// 可缩放
        /// </summary>
        public bool Scalable {
            get => scalable;
            set {
                scalable = value;
                RaisePropertyChanged(nameof(Scalable));
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e) {
            if (Scalable && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) {
                // Only the sign of Delta matters, and a zero delta counts as zooming out.
                if (e.Delta > 0) {
                    Scale += 0.1;
                } else {
                    Scale -= 0.1;
                }
                LayoutTransform = new System.Windows.Media.ScaleTransform(Scale, Scale);
            } else {
                base.OnMouseWheel(e);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
