/*
 * Backs the unlock dialog, which checks a typed password against the one stored in
 * Modes.ConfigHelper and shows the saved prompt as a hint. FirstError and LastError let the view
 * tell the first failed attempt apart from later ones. Restore opens CreatePasswordView to set a
 * new password and closes this dialog with that dialog's result.
 */
using NetPowerTools.Mvvm;
using Notepad.Properties;
using Notepad.Views;

namespace Notepad.ViewModels {
    internal sealed class InputPasswordViewModel : ViewModelBase {
        private string inputPassword;
        private bool firstError;
        private bool lastError;
        private bool confirmClicked;

        /// <summary>
        /// 构造器
        /// </summary>
        public InputPasswordViewModel() {

            ConfirmCommand = new RelayCommand(Confirm);
            CancelCommand = new RelayCommand(Cancel);
            RestoreCommand = new RelayCommand(Restore);
        }

        public RelayCommand ConfirmCommand { get; }

        public RelayCommand CancelCommand { get; }

        public RelayCommand RestoreCommand { get; }

        public string PasswordPrompt => Modes.ConfigHelper.EncryptionPasswordPrompt;

        public string InputPassword {
            get => inputPassword;
            set {
                Set(nameof(InputPassword), ref inputPassword, value);
                RaisePropertyChanged(nameof(InputPasswordIsEmpty));
            }
        }

        public bool InputPasswordIsEmpty => string.IsNullOrEmpty(InputPassword);

        public bool FirstError {
            get => firstError;
            set => Set(nameof(FirstError), ref firstError, value);
        }

        public bool LastError {
            get => lastError;
            set => Set(nameof(LastError), ref lastError, value);
        }

        private void Cancel() {
            CloseAction?.Invoke(false);
        }

        /// <summary>
        /// confirmClicked decides which flag a mismatch sets: the first press sets FirstError, and
        /// every later press sets LastError. For example, two wrong tries leave both flags true,
        /// while a wrong try followed by a right one leaves FirstError true and LastError false. A
        /// match closes the dialog with true; a mismatch keeps it open.
        /// </summary>
        private void Confirm() {
            var isMatch = InputPassword == Modes.ConfigHelper.EncryptionPassword;
            if (!confirmClicked) {
                FirstError = !isMatch;
            } else {
                LastError = !isMatch;
            }
            confirmClicked = true;
            if (isMatch) {
                CloseAction?.Invoke(true);
            }
        }

        private void Restore() {
            // ShowDialog blocks until the create dialog closes, and .Value reads its nullable
            // result.
            var ret = new CreatePasswordView().ShowDialog().Value;
            CloseAction?.Invoke(ret);
        }
    }
}
