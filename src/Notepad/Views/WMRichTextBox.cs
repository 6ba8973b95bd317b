/*
 * Extends RichTextBox with Ctrl+mouse-wheel zoom. Scale holds the zoom factor between 0.5 and 4 in
 * steps of 0.1, and both Scale and Scalable raise PropertyChanged so bindings can follow them. A
 * mouse-down or the opening of a context menu gives the box keyboard focus.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Notepad.Views
{
    internal class WMRichTextBox : RichTextBox, INotifyPropertyChanged
    {
        private double scale;
        private bool scalable = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public WMRichTextBox()
        {
            Scale = 1d;
        }

        public double Scale
        {
            get => scale;
            set
            {
                // Clamps the value, then rounds it: 4.3 becomes 4, 0.4 becomes 0.5, and 1.1 + 0.1,
                // which is 1.2000000000000002 in floating point, becomes 1.2.
                value = Math.Min(value, 4);
                value = Math.Max(value, 0.5);
                value = Math.Round(value, 1);
                scale = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Scale)));
            }
        }

        public bool Scalable
        {
            get => scalable;
            set { scalable = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Scalable))); }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (Scalable && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (e.Delta > 0)
                {
                    Scale += .1;
                }
                else
                {
                    Scale -= .1;
                }
                // The transform is set here, not in the Scale setter, so changing Scale from
                // anywhere else doesn't resize the content.
                LayoutTransform = new ScaleTransform(Scale, Scale);
            }
            else
            {
                base.OnMouseWheel(e);
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Focus moves to the box after the base handling, so keyboard input and editing
            // commands go to this box once it is clicked.
            Keyboard.Focus(this);
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);
            Keyboard.Focus(this);
        }
    }
}
