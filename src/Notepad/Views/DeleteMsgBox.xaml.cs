/*
 * Asks for delete confirmation in a modal dialog. Show sets the owner, the title and the
 * description in Tag, and returns true only when OK closed the dialog. The height grows by a fixed
 * amount per region code, and both buttons take equal width after load.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Notepad.Modes;

namespace Notepad.Views
{
    /// <summary>
    /// 对话框控制逻辑
    /// </summary>
    public partial class DeleteMsgBox : Window
    {
        public DeleteMsgBox()
        {
            InitializeComponent();
            ResetSize();
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void ResetSize()
        {
            // This dialog adjusts Height rather than Width; unknown region codes keep the XAML
            // height.
            switch (LanguageHelper.SelectedRegionCode)
            {
                case "de-DE": Height += 35; break;
                case "en-US": Height += 35; break;
                case "es-ES": Height += 35; break;
                case "fr-FR": Height += 35; break;
                case "ja-JP": Height += 20; break;
                case "ko-KR": Height += 0; break;
                case "pt-PT": Height += 35; break;
                case "ru-RU": Height += 30; break;
                case "th-TH": Height += 0; break;
                case "vi-VN": Height += 35; break;
                default: break;
            }
            Loaded += (sender, e) =>
            {
                btnOK.Width = btnCancel.Width = Math.Max(btnCancel.ActualWidth, btnOK.ActualWidth);
            };
        }

        public static bool Show(Window owner, string title, string description)
        {
            DeleteMsgBox messageBox = new DeleteMsgBox
            {
                Owner = owner,
                Title = title,
                Tag = description
            };
            // ShowDialog returns a nullable bool. Comparing it with true turns Cancel (false) and
            // closing without a button (null) into false.
            return messageBox.ShowDialog() == true;
        }
    }
}
