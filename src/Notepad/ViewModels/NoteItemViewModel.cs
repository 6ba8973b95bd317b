/*
 * Holds one note's state for the navigation list: its name, folder, pinned, uploaded and loading
 * flags, the cached FlowDocument, and inline renaming. LocalFilePath is rebuilt from the root
 * directory, DirName and NoteName on every read, so it follows a rename at once.
 */
using System;
using System.IO;
using System.Windows.Documents;
using NetPowerTools.Helpers;
using NetPowerTools.Mvvm;
using Notepad.Models;

namespace Notepad.ViewModels
{
    internal sealed class NoteItemViewModel : ViewModelBase
    {
        private string noteName;
        private string renamingName;
        private bool renaming;
        private bool uploaded;
        private bool uploadedBefore;
        private bool topMost;
        private bool isLocal;
        private bool isLoading;
        public NoteItemViewModel()
        {
            EndRenameCommand = new RelayCommand(EndRename);
        }
        /// <summary>
        /// Null until SwitchNote loads the note. After that, the editor edits this same object.
        /// </summary>
        public FlowDocument Document { get; set; }
        public RelayCommand EndRenameCommand { get; }
        public string LocalFilePath => Path.Combine(LocalHelper.RootDirPath, DirName, NoteName) + ".xaml";
        public string DirName { get; set; }
        public string NoteName { get => noteName; set => Set(nameof(NoteName), ref noteName, value); }
        public string RenamingName { get => renamingName; set => Set(nameof(RenamingName), ref renamingName, value); }
        public bool Renaming { get => renaming; set => Set(nameof(Renaming), ref renaming, value); }
        public bool Uploaded { get => uploaded; set => Set(nameof(Uploaded), ref uploaded, value); }
        /// <summary>
        /// The last recorded uploaded state, which UpdateUploadedState uses as its baseline.
        /// </summary>
        public bool UploadedBefore { get => uploadedBefore; set => Set(nameof(UploadedBefore), ref uploadedBefore, value); }
        public bool TopMost { get => topMost; set => Set(nameof(TopMost), ref topMost, value); }
        public bool IsLocal { get => isLocal; set => Set(nameof(IsLocal), ref isLocal, value); }
        public bool IsLoading { get => isLoading; set => Set(nameof(IsLoading), ref isLoading, value); } 
        private void EndRename()
        {
            Renaming = false;
            // Empty or whitespace input skips the rename.
            if (!string.IsNullOrWhiteSpace(renamingName))
            {
                // Each invalid file name character becomes an underscore; for example, "a/b"
                // becomes "a_b". The field is assigned directly, so no change is raised until the
                // line at the end.
                renamingName = string.Join("_", renamingName.Split(Path.GetInvalidFileNameChars()));
                if (renamingName != NoteName)
                {
                    if (IsLocal)
                    {
                        var path = Path.Combine(LocalHelper.RootDirPath, DirName, renamingName) + ".xaml";
                        // If a file with the new name already exists, nothing changes. Otherwise
                        // the cached document is saved to the old path first, so the moved file
                        // carries the latest edits.
                        if (!File.Exists(path))
                        {
                            LocalHelper.SaveXamlDocument(Document, LocalFilePath);
                            File.Move(LocalFilePath, path);
                            NoteName = renamingName;
                        }
                    }
                    else
                    {
                        CloudHelper.MoveNote(DirName, NoteName, DirName, renamingName);
                        NoteName = renamingName;
                    }
                }
            }
            // Runs in every case, so when the rename is skipped the edit box falls back to the
            // current name.
            RenamingName = NoteName;
        }
    }
}
