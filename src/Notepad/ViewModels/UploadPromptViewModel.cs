/*
 * Drives the upload prompt dialog. Its checkbox writes the do-not-prompt setting straight into
 * configuration, and its buttons close the dialog with true or false, with Upload then starting
 * the batch upload.
 */
using NetPowerTools.Mvvm;
using Notepad.Properties;

namespace Notepad.ViewModels
{
    internal sealed class UploadPromptViewModel : ViewModelBase
    {
        public UploadPromptViewModel()
        {
            UploadCommand = new RelayCommand(Upload);
            CloseCommand = new RelayCommand(Close);
        }

        public RelayCommand UploadCommand { get; }
        public RelayCommand CloseCommand { get; }

        public bool NotPromptUpload
        {
            // There is no backing field, because the value lives in configuration and every read
            // returns the stored setting.
            get => Modes.ConfigHelper.NotPromptUpload;
            set
            {
                Modes.ConfigHelper.NotPromptUpload = value;
                RaisePropertyChanged();
            }
        }

        private void Upload()
        {
            // The dialog closes before BatchUpload runs, and BatchUpload still checks VIP status
            // itself.
            CloseAction?.Invoke(true);
            TitleBarViewModel.BatchUpload();
        }

        private void Close() => CloseAction?.Invoke(false);
    }
}
