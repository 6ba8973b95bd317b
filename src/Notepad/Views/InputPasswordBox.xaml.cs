/*
 * Asks for the encryption password and reports through Result whether the user entered it
 * correctly, cancelled or chose restore. Each OK compares the trimmed input with
 * ConfigHelper.EncryptionPassword. The first attempt's outcome goes to FirstError and every later
 * one to LastError, and both raise PropertyChanged for bindings. Of the handlers here, a match,
 * Cancel and the restore click close the window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using Notepad.Modes;

namespace Notepad.Views
{
    public partial class InputPasswordBox : Window, INotifyPropertyChanged
    {
        private bool firstError = false;
        private bool lastError = false;
        /// <summary>
        /// Starts as Results.Cancel, so closing the dialog without a button is no success.
        /// </summary>
        public Results Result { get; set; } = Results.Cancel;
        /// <summary>
        /// Counts OK clicks for the dialog's lifetime and is never reset, so only the first click
        /// ever writes FirstError.
        /// </summary>
        private int ClickCount = 0;
        public bool FirstError
        {
            get
            {
                return firstError;
            }
            set
            {
                firstError = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FirstError)));
            }
        }
        public bool LastError
        {
            get
            {
                return lastError;
            }
            set
            {
                lastError = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LastError)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public InputPasswordBox()
        {
            InitializeComponent();
            ResetSize();
            this.Loaded += (sender, e) => { Keyboard.Focus(txtPassword); };
        }

        private void ClickCancel(object sender, RoutedEventArgs e)
        {
            Result = Results.Cancel;
            this.Close();
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            ClickCount++;
            var pswd = txtPassword.Text.Trim();
            // Writes the trimmed text back so the box shows exactly what was compared.
            txtPassword.Text = pswd;
            var isMatch = false;
            // A throwing EncryptionPassword getter counts as a mismatch.
            try
            {
                isMatch = pswd.Equals(ConfigHelper.EncryptionPassword);
            }catch
            {
            }
            // Trace for wrong then right: click 1 sets FirstError true. Click 2 sets LastError
            // false and closes with Results.OK, and FirstError stays true.
            if (ClickCount == 1)
                FirstError = !isMatch;
            else
                LastError = !isMatch;

            if (isMatch)
            {
                Result = Results.OK;
                this.Close();
            }
        }

        private void ClickRestore(object sender, MouseButtonEventArgs e)
        {
            // Closes without checking any password.
            Result = Results.Restore;
            this.Close();
        }


        private void ResetSize()
        {
            // Adds height per region code; unknown codes keep the XAML height. After load the two
            // buttons take the wider of their widths.
            switch (LanguageHelper.SelectedRegionCode)
            {
                case "de-DE": Height += 25; break;
                case "en-US": Height += 0; break;
                case "es-ES": Height += 25; break;
                case "fr-FR": Height += 25; break;
                case "ja-JP": Height += 25; break;
                case "ko-KR": Height += 25; break;
                case "pt-PT": Height += 25; break;
                case "ru-RU": Height += 25; break;
                case "th-TH": Height += 0; break;
                case "vi-VN": Height += 25; break;
                default: break;
            }
            Loaded += (sender, e) =>
            {
                btnOK.Width = btnCancel.Width = Math.Max(btnCancel.ActualWidth, btnOK.ActualWidth);
            };
        }

        public enum Results
        {
            OK, Cancel, Restore
        }
    }
}
