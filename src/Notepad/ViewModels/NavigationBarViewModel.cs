/*
 * Drives the navigation pane of the note editor. It lists folders from the local root directory or
 * from the cloud, loads the notes of whichever folder, encrypted area or recycle bin is selected,
 * and swaps the selected note's document into the editor's RichTextBox. Selecting one of those
 * three clears the other two, and each selection setter first writes the uploaded flags of the
 * local folder being left, then reloads Notes. Switching notes saves the previous local note to
 * disk before the next document is loaded or reused from its cache, all inside a modal loading
 * window. Loaded must run first, because it supplies the RichTextBox that note switching writes
 * to.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using NetPowerTools.Helpers;
using NetPowerTools.Mvvm;
using Notepad.Models;
using Notepad.Properties;
using Notepad.Views;

namespace Notepad.ViewModels
{
    internal sealed class NavigationBarViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// The editor control taken from NavigationBarView in Loaded. It stays null until then, so
        /// SwitchNote and UpdateUploadedState depend on Loaded having run.
        /// </summary>
        private RichTextBox RichTextBox;
        private ObservableCollection<FolderItemViewModel> folders;
        private FolderItemViewModel selectedFolder;
        private bool selectedEncryption;
        private bool selectedRecycleBin;
        private bool canCreateNewNote;
        private ObservableCollection<NoteItemViewModel> notes;
        private NoteItemViewModel selectedNote;

        /// <summary>
        /// Becomes true once a password dialog returns true. After that, CanOpenEncryption skips
        /// the dialog for the rest of this instance's lifetime.
        /// </summary>
        private bool EncryptionOpened = false;
        /// <summary>
        /// Starts as true, matching Loaded, which loads local folders without going through the
        /// IsLocal setter.
        /// </summary>
        private bool isLocal = true;

        #endregion

        #region Public Constructors

        public NavigationBarViewModel()
        {
            CreateNewFolderCommand = new RelayCommand(CreateNewLocalFolder);
            CreateNewNoteCommand = new RelayCommand(CreateNewLocalNote);
        }

        #endregion

        #region Public Properties

        public RelayCommand CreateNewFolderCommand { get; }

        public RelayCommand CreateNewNoteCommand { get; }

        /// <summary>
        /// The setter body runs in full even when the value is unchanged. It clears every selection
        /// and then reloads the folder list for the new source.
        /// </summary>
        public bool IsLocal
        {
            get => isLocal;
            set
            {
                Set(nameof(IsLocal), ref isLocal, value);
                // CanCreateNewNote is turned off only when going to the cloud. Clearing the folder
                // below does not touch it, so in local mode it keeps its previous value.
                if (!value)
                    CanCreateNewNote = false;
                // Assigning null runs the whole SelectedFolder setter. The folder being left
                // writes its uploaded list, and LoadNotes empties Notes because no directory name
                // remains.
                SelectedFolder = null;
                // Assigning false never reaches the password check, which runs only for true.
                SelectedEncryption = false;
                SelectedRecycleBin = false;
                if (value)
                    LoadLocalFolders();
                else LoadCloudFolder();
            }
        }

        public ObservableCollection<FolderItemViewModel> Folders { get => folders; set => Set(nameof(Folders), ref folders, value); }

        public FolderItemViewModel SelectedFolder
        {
            get => selectedFolder;
            set
            {
                // The backing fields of the other two selections are set directly so that their
                // setters do not run. Running them would reload notes again or show the password
                // dialog. The folder being left writes its uploaded list first.
                SaveUploadedState();
                Set(nameof(SelectedFolder), ref selectedFolder, value);
                if (value != null)
                {
                    Set(nameof(SelectedEncryption), ref selectedEncryption, false);
                    Set(nameof(SelectedRecycleBin), ref selectedRecycleBin, false);
                    // Creating notes is allowed in a local folder only.
                    CanCreateNewNote = IsLocal;
                }
                // Runs for null as well, which leaves Notes as a new empty collection.
                LoadNotes();
            }
        }

        public bool SelectedEncryption
        {
            get => selectedEncryption;
            set
            {
                // The first entry needs a password dialog. If it is cancelled, the setter returns
                // before saving or changing anything, so the previous selection stays.
                if (value && !CanOpenEncryption()) return;
                SaveUploadedState();
                Set(nameof(SelectedEncryption), ref selectedEncryption, value);
                if (value)
                {
                    Set(nameof(SelectedFolder), ref selectedFolder, null);
                    Set(nameof(SelectedRecycleBin), ref selectedRecycleBin, false);
                    CanCreateNewNote = IsLocal;
                }
                LoadNotes();
            }
        }

        public bool SelectedRecycleBin
        {
            get => selectedRecycleBin;
            set
            {
                SaveUploadedState();
                Set(nameof(SelectedRecycleBin), ref selectedRecycleBin, value);
                if (value)
                {
                    Set(nameof(SelectedFolder), ref selectedFolder, null);
                    Set(nameof(SelectedEncryption), ref selectedEncryption, false);
                    // Notes can't be created in the recycle bin, in either mode.
                    CanCreateNewNote = false;
                }
                LoadNotes();
            }
        }

        public bool CanCreateNewNote { get => canCreateNewNote; set => Set(nameof(CanCreateNewNote), ref canCreateNewNote, value); }

        public ObservableCollection<NoteItemViewModel> Notes { get => notes; set => Set(nameof(Notes), ref notes, value); }

        /// <summary>
        /// The backing field is assigned inside SwitchNote only after the editor has received the
        /// new document, so the getter returns the old note while the switch is in progress.
        /// </summary>
        public NoteItemViewModel SelectedNote { get => selectedNote; set => SwitchNote(selectedNote, value); }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds Folders from the subdirectories of the local root. The encrypted and recycle
        /// bin directories are left out because they are reached through their own selections.
        /// Names are matched case-insensitively. The folders' Notes lists stay unset until a folder
        /// is selected.
        /// </summary>
        private void LoadLocalFolders()
        {
            Folders = new ObservableCollection<FolderItemViewModel>();

            var dirInfo = new System.IO.DirectoryInfo(LocalHelper.RootDirPath);
            // Newest created first. For example, folders created at 9:00 and 10:00 are listed as
            // 10:00, then 9:00.
            var dirs = dirInfo.GetDirectories().OrderBy(d => d.CreationTime).Reverse();
            foreach (var dir in dirs)
            {
                if (dir.Name.Equals(LocalHelper.EncryptionDirName, StringComparison.OrdinalIgnoreCase)
                    || dir.Name.Equals(LocalHelper.RecycleBinDirName, StringComparison.OrdinalIgnoreCase))
                    continue;

                var folder = new FolderItemViewModel() { FolderName = dir.Name, RenamingName = dir.Name, IsLocal = true };
                Folders.Add(folder);
            }
        }

        /// <summary>
        /// Appends one note per .xaml file to the Notes collection that LoadNotes has just
        /// replaced, newest written first, then moves pinned notes to the top. The pinned and
        /// uploaded flags come from the directory's log files and are matched by file name without
        /// extension. A missing directory returns early and leaves Notes empty.
        /// </summary>
        private void LoadLocalNotes(string dirName)
        {
            var dirPath = System.IO.Path.Combine(LocalHelper.RootDirPath, dirName);
            if (!System.IO.Directory.Exists(dirPath))
            {
                return;
            }

            var tops = TopMostLogger.ReadTopMostInfo(dirPath);
            var uploadeds = UploadedLogger.ReadUploadedInfo(dirPath);

            var dirInfo = new System.IO.DirectoryInfo(dirPath);
            var files = dirInfo.GetFiles("*.xaml").OrderBy(f => f.LastWriteTime).Reverse().ToList();
            foreach (var file in files)
            {
                var fileName = System.IO.Path.GetFileNameWithoutExtension(file.Name);
                // UploadedBefore stores the logged state as the baseline. Editing can later clear
                // Uploaded, and UpdateUploadedState compares against this baseline.
                var note = new NoteItemViewModel
                {
                    DirName = dirName,
                    NoteName = fileName,
                    RenamingName = fileName,
                    IsLocal = true,
                    TopMost = tops.Contains(fileName),
                    Uploaded = uploadeds.Contains(fileName),
                    UploadedBefore = uploadeds.Contains(fileName),
                };
                Notes.Add(note);
            }
            // Sorting replaces Notes with a new collection, so the assignment below hands the
            // sorted collection to the folder.
            SortNoteByTopMost();

            if (SelectedFolder != null)
            {
                // The folder keeps a reference to the same collection, which SaveUploadedState and
                // BatchUpload walk later. For the encrypted area and the recycle bin
                // SelectedFolder is null, so no folder holds their notes.
                SelectedFolder.Notes = Notes;
            }
        }

        /// <summary>
        /// Shows the create-password dialog when no password is stored, otherwise the input dialog.
        /// The result is remembered only when it is true.
        /// </summary>
        private bool CanOpenEncryption()
        {
            if (EncryptionOpened)
                return true;

            bool res;
            if (string.IsNullOrEmpty(Modes.ConfigHelper.EncryptionPassword))
                res = new CreatePasswordView().ShowDialog().Value;
            else res = new InputPasswordView().ShowDialog().Value;
            EncryptionOpened = res;
            return res;
        }

        /// <summary>
        /// Only the last segment of the path from CreateNewFolderPath becomes the folder name. The
        /// folder is inserted at the top to match the newest-first order, and selecting it runs the
        /// SelectedFolder setter, which loads its notes and enables note creation.
        /// </summary>
        private void CreateNewLocalFolder()
        {
            var path = LocalHelper.CreateNewFolderPath();
            var name = System.IO.Path.GetFileName(path);
            var folder = new FolderItemViewModel() { FolderName = name, RenamingName = name, IsLocal = true };
            Folders.Insert(0, folder);
            SelectedFolder = folder;
        }

        /// <summary>
        /// Targets the encrypted directory when that area is selected, otherwise the selected
        /// folder's name, which is null when no folder is selected.
        /// </summary>
        private void CreateNewLocalNote()
        {
            string dirName;
            if (SelectedEncryption)
                dirName = LocalHelper.EncryptionDirName;
            else dirName = SelectedFolder?.FolderName;
            var name = System.IO.Path.GetFileNameWithoutExtension(LocalHelper.CreateNewNotePath(dirName));

            var note = new NoteItemViewModel() { DirName = dirName, NoteName = name, RenamingName = name, IsLocal = true };
            // Inserts the note right after the last pinned note. With pinned notes at 0 and 1,
            // FindLastIndex returns 1 and the note goes to index 2; with none pinned it returns
            // -1, giving index 0.
            int index = Notes.ToList().FindLastIndex(n => n.TopMost) + 1;
            Notes.Insert(index, note);
            // Selecting the note opens it in the editor through SwitchNote.
            SelectedNote = note;
        }

        /// <summary>
        /// Called from Loaded when no local folder exists. It creates a folder and a note, then
        /// writes the Welcome resource text into the note as centred, blue, 20-point text.
        /// </summary>
        private void CreateWelcomeNote()
        {
            CreateNewLocalFolder();
            CreateNewLocalNote();

            string content = Application.Current.FindResource("Welcome") as string;
            // Prepends ten line breaks so the text starts lower on the page.
            for (int i = 0; i < 10; i++)
                content = Environment.NewLine + content;

            // SwitchNote runs its modal loading window to completion, so by now this is the
            // document shown in the editor. It is written to disk on the next switch or when the
            // window closes.
            var document = SelectedNote.Document;
            document.TextAlignment = TextAlignment.Center;
            document.Foreground = Brushes.DeepSkyBlue;
            document.FontSize = 20;

            document.Blocks.Add(new Paragraph(new Run(content)));
        }

        /// <summary>
        /// Because it is async void, control returns to the IsLocal setter at the first await. The
        /// setter therefore finishes with an empty Folders list that is filled later. Cloud folder
        /// names are filtered the same way as local ones.
        /// </summary>
        private async void LoadCloudFolder()
        {
            Folders = new ObservableCollection<FolderItemViewModel>();

            if (!await NetPowerPay.PayManager.TryLoadUserInfoAsync())
            {
                // Reruns the full IsLocal setter with true, which reloads the local folders.
                IsLocal = true;
                return;
            }
            var dirs = CloudHelper.LoadFolderNames();
            foreach (var dir in dirs)
            {
                if (dir.Equals(LocalHelper.EncryptionDirName, StringComparison.OrdinalIgnoreCase)
                    || dir.Equals(LocalHelper.RecycleBinDirName, StringComparison.OrdinalIgnoreCase))
                    continue;

                var folder = new FolderItemViewModel() { FolderName = dir, RenamingName = dir, IsLocal = false };
                Folders.Add(folder);
            }
        }

        /// <summary>
        /// Lists cloud notes in the order CloudHelper returns them, without pinning or sorting, and
        /// marks every one as uploaded. Documents are downloaded only when a note is selected.
        /// </summary>
        private void LoadCloudNotes(string dirName)
        {
            var noteNames = CloudHelper.LoadNoteNames(dirName);
            foreach (var noteName in noteNames)
            {
                var note = new NoteItemViewModel
                {
                    NoteName = noteName,
                    RenamingName = noteName,
                    DirName = dirName,
                    IsLocal = false,
                    Uploaded = true,
                };
                Notes.Add(note);
            }

            if (SelectedFolder != null)
            {
                SelectedFolder.Notes = Notes;
            }
        }

        /// <summary>
        /// Always starts from a new empty Notes collection, so the previous list is dropped even
        /// when nothing is loaded. The encrypted area takes priority over the recycle bin, which
        /// takes priority over the folder, and those two directory names are used in cloud mode
        /// too.
        /// </summary>
        private void LoadNotes()
        {
            Notes = new ObservableCollection<NoteItemViewModel>();

            string dirName;

            if (SelectedEncryption)
                dirName = LocalHelper.EncryptionDirName;
            else if (SelectedRecycleBin)
                dirName = LocalHelper.RecycleBinDirName;
            else dirName = SelectedFolder?.FolderName;
            if (string.IsNullOrWhiteSpace(dirName)) return;

            if (IsLocal)
                LoadLocalNotes(dirName);
            else LoadCloudNotes(dirName);
        }

        /// <summary>
        /// All work happens in the ContentRendered handler of a modal LoadingView, and ShowDialog
        /// returns only after the handler closes it. The old note is written to disk before the
        /// editor's document is replaced.
        /// </summary>
        private void SwitchNote(NoteItemViewModel oldSelectedNote, NoteItemViewModel newSelectedNote)
        {
            // Reselecting the same note does nothing, not even a save.
            if (newSelectedNote == oldSelectedNote) return;

            var loadingView = new LoadingView();
            loadingView.ContentRendered += new EventHandler((o, e) =>
            {

                SaveNote(oldSelectedNote);
                SaveUploadedState();

                if (newSelectedNote != null)
                {
                    var document = newSelectedNote.Document;
                    if (document == null)
                    {
                        // A document is loaded once and then cached on the note. Later switches
                        // reuse it, including any unsaved edits. A note that fails to load stays
                        // uncached and the editor stays disabled.
                        if (IsLocal)
                            document = LocalHelper.LoadXamlDocument(newSelectedNote.LocalFilePath);
                        else
                            document = CloudHelper.DownloadNote(newSelectedNote.DirName, newSelectedNote.NoteName);
                    }

                    RichTextBox.IsEnabled = document != null;
                    // The assignment caches the loaded document on the note. The empty
                    // FlowDocument fallback goes only to the editor.
                    RichTextBox.Document = (newSelectedNote.Document = document) ?? new FlowDocument();
                    RichTextBox.Focus();
                }
                else
                {
                    RichTextBox.IsEnabled = false;
                    RichTextBox.Document = new FlowDocument();
                }
                // Assigned after the editor is updated, so anything reacting to SelectedNote finds
                // the new document already in place.
                Set(nameof(SelectedNote), ref selectedNote, newSelectedNote);

                loadingView.Close();
            });

            loadingView.ShowDialog();
        }

        /// <summary>
        /// Writes the note's cached document to its .xaml path and ignores null and cloud notes. It
        /// is public so NoteMenuViewModel can flush the selected note before acting on its file.
        /// </summary>
        public void SaveNote(NoteItemViewModel note)
        {
            if (note == null || !note.IsLocal)
                return;

            LocalHelper.SaveXamlDocument(note.Document, note.LocalFilePath);
        }

        /// <summary>
        /// Runs on every editor text change. A local note counts as uploaded only if it was
        /// uploaded at the last baseline and the editor has nothing to undo. For example, typing a
        /// letter clears Uploaded, and undoing back to an empty undo stack restores it.
        /// </summary>
        private void UpdateUploadedState()
        {
            if (SelectedNote != null && SelectedNote.IsLocal)
                SelectedNote.Uploaded = SelectedNote.UploadedBefore && !RichTextBox.CanUndo;
        }

        /// <summary>
        /// Commits the current flags of the selected local folder's notes: each Uploaded becomes
        /// the new UploadedBefore, and the uploaded names are written to the log that
        /// LoadLocalNotes reads. It is skipped for cloud folders, for no selection and for a folder
        /// whose notes were never loaded.
        /// </summary>
        private void SaveUploadedState()
        {
            if (SelectedFolder != null && SelectedFolder.IsLocal && SelectedFolder.Notes != null)
            {
                List<string> uploadeds = new List<string>();
                foreach (var note in SelectedFolder.Notes)
                {
                    note.UploadedBefore = note.Uploaded;
                    if (note.Uploaded)
                        uploadeds.Add(note.NoteName);
                }
                UploadedLogger.WriteUploadedInfo(System.IO.Path.Combine(LocalHelper.RootDirPath, SelectedFolder.FolderName), uploadeds);
            }
        }

        /// <summary>
        /// Uploads each note from its file on disk. Notes containing banned words are skipped, and
        /// one prompt is shown at the end if any were skipped. Only notes that reach the cloud are
        /// marked uploaded.
        /// </summary>
        public void BatchUpload()
        {
            // Runs only for a selected local folder, whose Notes list LoadLocalNotes has filled.
            if (SelectedFolder == null || !SelectedFolder.IsLocal)
                return;

            var loadingView = new LoadingView();
            loadingView.ContentRendered += new EventHandler((o, e) =>
            {
                bool hasBadWord = false;
                // The open note is saved first, so that its latest edits are what is uploaded.
                SaveNote(SelectedNote);
                foreach (var note in SelectedFolder.Notes)
                {
                    // A note whose file can't be loaded is skipped without a prompt.
                    FlowDocument doc = LocalHelper.LoadXamlDocument(note.LocalFilePath);
                    if (doc == null)
                        continue;
                    if (BadWordHelper.HasBadWord(new TextRange(doc.ContentStart, doc.ContentEnd).Text))
                    {
                        hasBadWord = true;
                        continue;
                    }
                    if (!CloudHelper.UploadNote(note.LocalFilePath))
                        continue;
                    note.UploadedBefore = true;
                    note.Uploaded = true;
                }
                loadingView.Close();
                if (hasBadWord)
                    new BadWordPromptView().ShowDialog();
            });
            loadingView.ShowDialog();
        }

        /// <summary>
        /// Public so the note menu can re-sort after toggling a pin. It replaces Notes with a new
        /// collection instead of reordering in place, which raises a change for Notes;
        /// SelectedFolder.Notes is not updated here.
        /// </summary>
        public void SortNoteByTopMost()
        {
            List<NoteItemViewModel> notesList = Notes.ToList();
            // Sorts pinned notes first. OrderByDescending is stable, so each group keeps its order.
            notesList = notesList.OrderByDescending(n => n.TopMost).ToList();
            // For example, pins false, true, false, true on notes A, B, C, D give the order B, D,
            // A, C.
            Notes = new ObservableCollection<NoteItemViewModel>(notesList);
        }

        #endregion

        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);

            if (Application.Current.MainWindow != null)
            {
                // Registered only if the main window exists at this point. On closing, it flushes
                // the open note and the selected folder's uploaded flags.
                Application.Current.MainWindow.Closing += new System.ComponentModel.CancelEventHandler((obj, args) =>
                {
                    SaveNote(selectedNote);
                    SaveUploadedState();
                });
            }

            var view = sender as NavigationBarView;
            // Expects sender to be the NavigationBarView whose RichTextBox is the note editor.
            RichTextBox = view.RichTextBox;
            if (RichTextBox != null)
            {
                RichTextBox.TextChanged += new TextChangedEventHandler((obj, args) =>
                {
                    UpdateUploadedState();
                });
            }

            // Loads directly instead of through the IsLocal setter, so no selection reset or
            // reload runs twice.
            LoadLocalFolders();
            if (Folders.Count == 0)
                CreateWelcomeNote();
        }

    }
}
