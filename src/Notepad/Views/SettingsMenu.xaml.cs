/*
 * Settings context menu whose first item is filled at construction with one sub-item per
 * LanguageHelper.Languages entry, each sending its key to SwitchLanguageCommand. Each time the
 * menu opens, the default style is reapplied and only the entry whose key equals the configured
 * language is checked.
 */
using System.Windows;
using System.Windows.Controls;
using Notepad.Models;
using Notepad.ViewModels;
using Notepad.Properties;

namespace Notepad.Views {
    /// <summary>
    /// SettingsMenu.xaml 的交互逻辑
    /// </summary>
    public sealed partial class SettingsMenu : ContextMenu {
        public SettingsMenu() {
            InitializeComponent();

            // Relies on the language item being the menu's first item and on DataContext being a
            // SettingsMenuViewModel.
            var languageMenuItem = Items[0] as MenuItem;
            var vm = DataContext as SettingsMenuViewModel;
            foreach (var pair in LanguageHelper.Languages) {
                var item = new MenuItem {
                    Header = pair.Value,
                    CommandParameter = pair.Key,
                    Command = vm.SwitchLanguageCommand
                };
                languageMenuItem.Items.Add(item);
            }

            Opened += (sender, e) => {
                UpdateDefaultStyle();
                var language = Modes.ConfigHelper.Language;
                foreach (MenuItem item in languageMenuItem.Items) {
                    item.IsChecked = item.CommandParameter.Equals(language);
                }
            };
        }
    }
}
