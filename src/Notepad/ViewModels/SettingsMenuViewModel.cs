/*
 * Exposes the settings menu commands: one switches the UI language by passing the command
 * parameter to LanguageHelper.SwitchTo, and the other opens the about window as a modal dialog.
 */
using NetPowerTools.Mvvm;
using Notepad.Models;
using Notepad.Views;

namespace Notepad.ViewModels
{
    internal sealed class SettingsMenuViewModel : ViewModelBase
    {
        public SettingsMenuViewModel()
        {
            SwitchLanguageCommand = new RelayCommand<string>(LanguageHelper.SwitchTo);
            ShowAboutUsCommand = new RelayCommand(ShowAboutUs);
        }

        public RelayCommand<string> SwitchLanguageCommand { get; }

        public RelayCommand ShowAboutUsCommand { get; }

        private void ShowAboutUs()
        {
            new AboutWindow().ShowDialog();
        }
    }
}
