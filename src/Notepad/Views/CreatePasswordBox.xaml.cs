/*
 * Collects a new encryption password and a prompt. On OK it stores both, trimmed, in ConfigHelper
 * and closes with DialogResult true. IsRestore switches the title between the create and restore
 * resource strings and notifies bindings. EqualPassword enables OK only for matching input. A
 * command binding is reported as not executable, and the width grows per region code.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using Notepad.Modes;

namespace Notepad.Views
{
    public partial class CreatePasswordBox : Window, INotifyPropertyChanged
    {
        private bool isRestore = false;

        public bool IsRestore
        {
            get
            {
                return isRestore;
            }
            set
            {
                isRestore = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsRestore)));
                var key = value ? "RestorePasswordTitle" : "CreatePasswordTitle";
                // The window title and the title text block take the same resource string; a
                // missing key makes ToString throw on null.
                this.Title = title.Text = Application.Current.Resources[key].ToString();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CreatePasswordBox()
        {
            InitializeComponent();
            ResetSize();
            // Focus is set on Loaded because the text box cannot take keyboard focus before the
            // window is shown.
            this.Loaded += (sender, e) => { Keyboard.Focus(txtPassword1); };
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            // If either ConfigHelper setter throws, the dialog stays open without a result, so the
            // user can retry or cancel.
            try
            {
                ConfigHelper.EncryptionPassword = txtPassword1.Text.Trim();
                ConfigHelper.EncryptionPasswordPrompt = txtPrompt.Text.Trim();
            }
            catch
            {
                return;
            }
            this.DialogResult = true;
        }

        /// <summary>
        /// Compares the trimmed texts, so " abc" and "abc" match; OK stores them trimmed. OK needs a
        /// non-empty password, an equal confirmation and a non-empty prompt.
        /// </summary>
        private void EqualPassword(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var password = txtPassword1.Text.Trim();
            var confirm = txtPassword2.Text.Trim();
            var prompt = txtPrompt.Text.Trim();

            btnOK.IsEnabled = password.Length > 0 && password.Equals(confirm) && prompt.Length > 0;
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reports the bound command as not executable and marks the query handled, so no outer
            // binding can enable it.
            e.CanExecute = false;
            e.Handled = true;
        }

        private void ResetSize()
        {
            // Adds a fixed width per region code, e.g. 335 for "fr-FR"; unknown codes keep the
            // XAML width. After layout both buttons get the wider of their two actual widths, so
            // widths of 80 and 96 both become 96.
            switch (LanguageHelper.SelectedRegionCode)
            {
                case "de-DE": Width += 235; break;
                case "en-US": Width += 110; break;
                case "es-ES": Width += 195; break;
                case "fr-FR": Width += 335; break;
                case "ja-JP": Width += 105; break;
                case "ko-KR": Width += 45; break;
                case "pt-PT": Width += 135; break;
                case "ru-RU": Width += 230; break;
                case "th-TH": Width += 0; break;
                case "vi-VN": Width += 100; break;
                default: break;
            }
            Loaded += (sender, e) =>
            {
                btnOK.Width = btnCancel.Width = Math.Max(btnCancel.ActualWidth, btnOK.ActualWidth);
            };
        }
    }
}
