/*
 * Backs a dialog that collects a new password, a matching confirmation and a prompt hint. When the
 * dialog is confirmed, it saves the password and the hint into Modes.ConfigHelper. Each text
 * setter also raises change notifications for its derived IsEmpty flag and for CanConfirm, so
 * bindings on those read-only properties refresh as the user types.
 */
using NetPowerTools.Mvvm;
using Notepad.Properties;

namespace Notepad.ViewModels {
    internal sealed class CreatePasswordViewModel : ViewModelBase {
        private string inputPassword;
        private string confirmPassword;
        private string passwordPrompt;

        /// <summary>
        /// 构造器
        /// </summary>
        public CreatePasswordViewModel() {
            CancelCommand = new RelayCommand(Cancel);
            ConfirmCommand = new RelayCommand(Confirm);
        }

        public RelayCommand ConfirmCommand { get; }

        public RelayCommand CancelCommand { get; }

        public string InputPassword {
            get => inputPassword;
            set {
                Set(nameof(InputPassword), ref inputPassword, value);
                RaisePropertyChanged(nameof(InputPasswordIsEmpty));
                RaisePropertyChanged(nameof(CanConfirm));
            }
        }

        public string ConfirmPassword {
            get => confirmPassword;
            set {
                Set(nameof(ConfirmPassword), ref confirmPassword, value);
                RaisePropertyChanged(nameof(ConfirmPasswordIsEmpty));
                RaisePropertyChanged(nameof(CanConfirm));
            }
        }

        public string PasswordPrompt {
            get => passwordPrompt;
            set {
                Set(nameof(PasswordPrompt), ref passwordPrompt, value);
                RaisePropertyChanged(nameof(PasswordPromptIsEmpty));
                RaisePropertyChanged(nameof(CanConfirm));
            }
        }

        public bool InputPasswordIsEmpty => string.IsNullOrEmpty(InputPassword);

        public bool ConfirmPasswordIsEmpty => string.IsNullOrEmpty(ConfirmPassword);

        public bool PasswordPromptIsEmpty => string.IsNullOrEmpty(PasswordPrompt);

        /// <summary>
        /// Confirmation is allowed only when the password is non-empty, matches the confirmation
        /// exactly (case-sensitive string equality) and a prompt is given. For example,
        /// "abc"/"abc"/"hint" gives true, but "abc"/"ABC" gives false, and an empty prompt blocks
        /// confirmation even when the passwords match.
        /// </summary>
        public bool CanConfirm => !InputPasswordIsEmpty && InputPassword == ConfirmPassword && !PasswordPromptIsEmpty;

        /// <summary>
        /// 取消命令
        /// </summary>
        private void Cancel() {
            CloseAction?.Invoke(false);
        }

        /// <summary>
        /// Closes with true through CloseAction if one is set, then writes the password and prompt
        /// to the configuration; the two writes run whether or not CloseAction is set.
        /// </summary>
        private void Confirm() {
            CloseAction?.Invoke(true);

            Modes.ConfigHelper.EncryptionPassword = InputPassword;
            Modes.ConfigHelper.EncryptionPasswordPrompt = PasswordPrompt;
        }
    }
}
