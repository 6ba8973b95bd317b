/*
 * Supplies the delete and rename commands for the notebook context menu. Both take the notebook
 * ListBox as their command parameter and act on its selected FolderItemViewModel, doing nothing
 * when the selection is not one.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using NetPowerTools.Mvvm;
using Notepad.Models;
using Notepad.Properties;
using Notepad.Views;

namespace Notepad.ViewModels {
    internal sealed class FolderMenuViewModel : ViewModelBase {

        /// <summary>
        /// 构造器
        /// </summary>
        public FolderMenuViewModel() {
            DeleteCommand = new RelayCommand<ListBox>(Delete);
            RenameCommand = new RelayCommand<ListBox>(Rename);
        }

        /// <summary>
        /// 删除命令 执行器
        /// </summary>
        public RelayCommand<ListBox> DeleteCommand { get; }

        /// <summary>
        /// 重命名命令 执行器
        /// </summary>
        public RelayCommand<ListBox> RenameCommand { get; }

        /// <summary>
        /// 方法: 删除笔记本动作
        /// </summary>
        /// <param name="list">CommandParameter 参数</param>
        private void Delete(ListBox list) {
            if (list.SelectedItem is FolderItemViewModel folderItem) {
                // Deletion goes ahead only when DeleteMsgBox returns true; the title and
                // description are looked up as application string resources, so they follow the
                // current language.
                if (DeleteMsgBox.Show(Application.Current.MainWindow, (string)Application.Current.FindResource("RemoveFolderTitle"), (string)Application.Current.FindResource("RemoveFolderDescription"))) {
                    ((System.Collections.ObjectModel.ObservableCollection<FolderItemViewModel>)list.ItemsSource).Remove(folderItem);

                    // A local notebook is removed from disk with LocalHelper.RemoveFolder. A cloud
                    // notebook is not deleted; instead its notes move into the recycle-bin folder,
                    // because RenamingName is pointed at LocalHelper.RecycleBinDirName before
                    // MoveCloudNotes runs.
                    if (folderItem.IsLocal) {
                        LocalHelper.RemoveFolder(folderItem.FolderName);
                    } else {
                        folderItem.RenamingName = LocalHelper.RecycleBinDirName;
                        FolderItemViewModel.MoveCloudNotes(folderItem);
                    }
                }
            }
        }

        /// <summary>
        /// 方法: 重命名笔记本动作
        /// </summary>
        /// <param name="list">CommandParameter 参数</param>
        private void Rename(ListBox list) {
            // Only sets Renaming; the actual rename happens when the folder item's
            // EndRenameCommand runs.
            if (list.SelectedItem is FolderItemViewModel folderItem) {
                folderItem.Renaming = true;
            }
        }

    }
}
