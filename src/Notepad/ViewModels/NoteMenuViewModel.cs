/*
 * Backs the context menu of the note list. Delete, rename, pin, upload, download and move act on
 * the note selected in the ListBox. Loaded runs when the menu opens: it takes the ListBox from the
 * menu's placement target, saves the selected note so file operations see its latest edits, and
 * builds the list of folders the note can move to. Cloud edits, upload and download are gated on
 * membership through PayManager, which may show a prompt or ask for login. The navigation view
 * model is found through NavigationBarView in the main window's visual tree.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NetPowerTools.Helpers;
using Helpers;
using NetPowerTools.Mvvm;
using Notepad.Models;
using Notepad.Views;
using NetPowerPay;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using NetPowerPay.Models;
using System.IO;
using System.Windows.Documents;

namespace Notepad.ViewModels
{
    internal sealed class NoteMenuViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Assigned in Loaded; every command reads SelectedItem from it.
        /// </summary>
        private ListBox ListBox;
        private ObservableCollection<string> moveToItems;
        private bool hasMoveToItems;

        #endregion

        #region Public Constructors

        public NoteMenuViewModel()
        {
            DeleteCommand = new RelayCommand(Delete);
            RenameCommand = new RelayCommand(Rename);
            TopMostCommand = new RelayCommand(TopMost);
            UploadCommand = new RelayCommand(Upload);
            DownloadCommand = new RelayCommand(Download);
            MoveNoteCommand = new RelayCommand<string>(MoveNote);
        }

        #endregion

        #region Public Properties

        public RelayCommand DeleteCommand { get; }

        public RelayCommand RenameCommand { get; }

        public RelayCommand TopMostCommand { get; }

        public RelayCommand UploadCommand { get; }

        public RelayCommand DownloadCommand { get; }

        public RelayCommand<string> MoveNoteCommand { get; }

        public ObservableCollection<string> MoveToItems { get => moveToItems; set => Set(nameof(MoveToItems), ref moveToItems, value); }

        public bool HasMoveToItems { get => hasMoveToItems; set => Set(nameof(HasMoveToItems), ref hasMoveToItems, value); }

        #endregion

        #region Private Methods

        /// <summary>
        /// In the recycle bin the confirmation uses the DeleteNote resources; elsewhere it uses the
        /// RemoveNote ones. The note leaves the shown list before the file or cloud operation runs.
        /// </summary>
        private async void Delete()
        {
            if (ListBox.SelectedItem is NoteItemViewModel note)
            {
                bool isRecycleBin = note.DirName.Equals(LocalHelper.RecycleBinDirName, System.StringComparison.OrdinalIgnoreCase);
                var key = isRecycleBin ? "DeleteNote" : "RemoveNote";
                if (DeleteMsgBox.Show(Application.Current.MainWindow, (string)Application.Current.FindResource(key + "Title"), (string)Application.Current.FindResource(key + "Description")))
                {
                    ((ObservableCollection<NoteItemViewModel>)ListBox.ItemsSource).Remove(note);

                    if (note.IsLocal)
                    {
                        // A local note outside the bin goes through RemoveNote, and one inside the
                        // bin through DeleteNote.
                        if (!isRecycleBin)
                            LocalHelper.RemoveNote(note.LocalFilePath, note.NoteName);
                        else LocalHelper.DeleteNote(note.LocalFilePath);
                    }
                    else
                    {
                        // Moving a cloud note to the cloud bin needs membership. Without it the cloud
                        // note stays where it is. A note already in the bin is deleted outright.
                        bool isVip = !isRecycleBin;
                        if (isVip)
                            isVip = await PayManager.IsVipNowAsync(showPromptView: true, askLogin: true);
                        if (isVip)
                            CloudHelper.MoveNote(note.DirName, note.NoteName, LocalHelper.RecycleBinDirName, note.NoteName);
                        else if (isRecycleBin) CloudHelper.DeleteNote(note.DirName, note.NoteName);
                    }
                }
            }
        }

        /// <summary>
        /// Local notes enter rename mode at once, and cloud notes only after the membership check
        /// passes. Setting Renaming starts the inline rename that EndRenameCommand finishes.
        /// </summary>
        private async void Rename()
        {
            if (ListBox.SelectedItem is NoteItemViewModel note)
            {
                bool notNow = !note.IsLocal;
                if (notNow)
                    notNow = !await PayManager.IsVipNowAsync(showPromptView: true, askLogin: true);
                if (notNow)
                    return;

                note.Renaming = true;
            }
        }

        /// <summary>
        /// Toggles the pin and re-sorts the navigation list. It then rewrites the pinned log of the
        /// note's directory with the name of every pinned note in the list, replacing the whole
        /// list rather than editing one entry.
        /// </summary>
        private void TopMost()
        {
            if (ListBox.SelectedItem is NoteItemViewModel note)
            {
                note.TopMost = !note.TopMost;

                var navigationVM = UIChildFinder.FindVisualChild<NavigationBarView>(Application.Current.MainWindow).DataContext as NavigationBarViewModel;
                navigationVM.SortNoteByTopMost();
                string dirPath = Path.GetDirectoryName(note.LocalFilePath);
                List<string> fileNames = new List<string>();
                foreach (var item in navigationVM.Notes)
                {
                    if (item.TopMost)
                        fileNames.Add(item.NoteName);
                }
                TopMostLogger.WriteTopMostInfo(dirPath, fileNames);
            }
        }

        /// <summary>
        /// The banned-word check, file read and upload run on a thread-pool thread, and the result
        /// becomes Uploaded while IsLoading covers the wait. The prompt is created through the
        /// dispatcher because the task runs off the UI thread. The outcome is recorded through
        /// UploadInfo: once inside the task for banned words, and once afterwards with a success or
        /// failure label.
        /// </summary>
        private async void Upload()
        {
            if (ListBox.SelectedItem is NoteItemViewModel note)
            {
                if (await PayManager.IsVipNowAsync(showPromptView: true, askLogin: true))
                {

                    note.IsLoading = true;
                    note.Uploaded = await Task.Run(() =>
                    {
                        // Reads the saved file rather than the cached Document, so the save in
                        // Loaded decides what is uploaded.
                        FlowDocument document = LocalHelper.LoadXamlDocument(note.LocalFilePath);
                        if (document == null)
                            return false;
                        if (BadWordHelper.HasBadWord(new TextRange(document.ContentStart, document.ContentEnd).Text))
                        {
                            CamoryHelper.UploadInfo("上传云端", "null", "null", "null", "null", "违规");
                            App.Current.Dispatcher.Invoke(() =>
                            {
                                new BadWordPromptView().ShowDialog();
                            });
                            return false;
                        }
                        return CloudHelper.UploadNote(note.LocalFilePath);
                    });
                    await CamoryHelper.UploadInfo("上传云端", "null", "null", "null", "null", note.Uploaded ? "合规" : "失败");
                    note.IsLoading = false;
                }

            }
        }

        private async void Download()
        {
            // The file is written to LocalFilePath, under the local root in a directory named
            // after the note's cloud folder.
            if (ListBox.SelectedItem is NoteItemViewModel note)
            {
                if (await PayManager.IsVipNowAsync(showPromptView: true, askLogin: true))
                {
                    // Writes the document cached on the note, or fetches it from the cloud when the
                    // note has not been opened in the editor.
                    LocalHelper.SaveXamlDocument(note.Document ?? CloudHelper.DownloadNote(note.DirName, note.NoteName), note.LocalFilePath);
                    await CamoryHelper.UploadInfo("下载到本地", "null", "null", "null", "null", "");
                }
            }
        }

        /// <summary>
        /// Removes the note from the shown list, then moves it. A local file gets a free name by
        /// appending a counter: for note "a" it tries a.xaml, then a1.xaml, a2.xaml and so on until
        /// the name is not taken. Cloud notes keep their name.
        /// </summary>
        private void MoveNote(string dirName)
        {
            if (ListBox.SelectedItem is NoteItemViewModel note)
            {
                ((ObservableCollection<NoteItemViewModel>)ListBox.ItemsSource).Remove(note);

                if (note.IsLocal)
                {
                    string path;
                    int i = 0;
                    do
                    {
                        path = System.IO.Path.Combine(LocalHelper.RootDirPath, dirName, note.NoteName);
                        if (i > 0)
                            path += i;
                        path += ".xaml";
                        i++;
                    }
                    while (System.IO.File.Exists(path));

                    System.IO.File.Move(note.LocalFilePath, path);
                }
                else
                {
                    CloudHelper.MoveNote(note.DirName, note.NoteName, dirName, note.NoteName);
                }
            }
        }

        /// <summary>
        /// Offers every folder except the note's own, the encrypted directory and the recycle bin.
        /// Local folders come oldest created first, and cloud folders in CloudHelper's order.
        /// HasMoveToItems is false when nothing is selected or no folder qualifies.
        /// </summary>
        private void LoadMoveToItemsData()
        {
            MoveToItems = new ObservableCollection<string>();

            List<string> dirNames = new List<string>();

            if (ListBox.SelectedItem is NoteItemViewModel note)
            {
                if (note.IsLocal)
                    new System.IO.DirectoryInfo(LocalHelper.RootDirPath).GetDirectories().OrderBy(d => d.CreationTime).ToList().ForEach(dir => dirNames.Add(dir.Name));
                else dirNames = CloudHelper.LoadFolderNames();

                foreach (var name in dirNames)
                {
                    if (name.Equals(note.DirName, System.StringComparison.OrdinalIgnoreCase)
                        || name.Equals(LocalHelper.EncryptionDirName, System.StringComparison.OrdinalIgnoreCase)
                        || name.Equals(LocalHelper.RecycleBinDirName, System.StringComparison.OrdinalIgnoreCase))
                        continue;

                    MoveToItems.Add(name);
                }
            }
            HasMoveToItems = MoveToItems.Count > 0;
        }

        #endregion

        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);

            var contextMenu = sender as ContextMenu;
            // sender must be the ContextMenu, and its PlacementTarget the note ListBox.
            ListBox = contextMenu.PlacementTarget as ListBox;

            var note = ListBox.SelectedItem as NoteItemViewModel;
            var navigationVM = UIChildFinder.FindVisualChild<NavigationBarView>(Application.Current.MainWindow).DataContext as NavigationBarViewModel;
            // Writes the editor's latest content to disk before Upload reads the file or MoveNote
            // moves it.
            navigationVM.SaveNote(note);
            LoadMoveToItemsData();
        }
    }
}
