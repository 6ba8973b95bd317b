/*
 * View model for one notebook in the folder list, holding its name, its notes, whether it lives on
 * local disk, and an in-place rename state. Renaming runs in steps: Renaming is turned on, the
 * user edits RenamingName, and EndRenameCommand commits the change. For a local notebook it moves
 * the directory under LocalHelper.RootDirPath; for a cloud notebook it moves the notes through
 * CloudHelper. It then copies the new name into each child note's DirName. The folder menu also
 * reuses MoveCloudNotes to send notes to another folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NetPowerTools.Mvvm;
using Notepad.Models;
using Notepad.Properties;
using Notepad.Views;

namespace Notepad.ViewModels {
    internal sealed class FolderItemViewModel : ViewModelBase {
        private string folderName;
        private string renamingName;
        private bool renaming;
        private bool isLocal;

        /// <summary>
        /// 构造器
        /// </summary>
        public FolderItemViewModel() {
            EndRenameCommand = new RelayCommand(EndRename);
        }

        public RelayCommand EndRenameCommand { get; }

        public ObservableCollection<NoteItemViewModel> Notes { get; set; }

        public string FolderName {
            get => folderName;
            set => Set(nameof(FolderName), ref folderName, value);
        }

        public string RenamingName {
            get => renamingName;
            set => Set(nameof(RenamingName), ref renamingName, value);
        }

        public bool Renaming {
            get => renaming;
            set => Set(nameof(Renaming), ref renaming, value);
        }

        public bool IsLocal {
            get => isLocal;
            set => Set(nameof(IsLocal), ref isLocal, value);
        }

        /// <summary>
        /// <para>修改笔记本名称</para>
        /// <para>修改本地文件夹和子笔记所属文件夹名称或修改云端笔记信息</para>
        /// </summary>
        private void EndRename() {
            Renaming = false;

            // Blank or whitespace-only input changes nothing, and the old name is restored below.
            if (!string.IsNullOrWhiteSpace(renamingName)) {
                // Each character that is invalid in file names becomes an underscore, e.g. "a/b:c"
                // splits into "a","b","c" and joins to "a_b_c", while "a//b" becomes "a__b".
                renamingName = string.Join("_", renamingName.Split(System.IO.Path.GetInvalidFileNameChars()));

                if (renamingName != folderName) {
                    if (IsLocal) {//使用Directory.Move修改目录名
                        var ori = System.IO.Path.Combine(LocalHelper.RootDirPath, folderName);
                        var dest = System.IO.Path.Combine(LocalHelper.RootDirPath, renamingName);
                        // If the target directory already exists, the move is skipped and
                        // FolderName stays unchanged, so the loop below writes the old name back
                        // into the notes.
                        if (!System.IO.Directory.Exists(dest)) {
                            System.IO.Directory.Move(ori, dest);
                            FolderName = renamingName;
                        }
                    } else {//云端笔记使用 CloudHelper.MoveNotes 移动
                        // Reads FolderName as the source and RenamingName as the target, so
                        // FolderName must only be updated after this call.
                        MoveCloudNotes(this);
                        FolderName = renamingName;
                    }

                    //修改子项笔记目录名
                    if (Notes != null) {
                        foreach (var note in Notes) {
                            note.DirName = FolderName;
                        }
                    }
                }
            }

            // Resets the edit text to the committed name, so the next rename starts from the
            // current name, even after blank or rejected input.
            RenamingName = FolderName;
        }

        /// <summary>
        /// 方法: 移动云端笔记
        /// </summary>
        public static void MoveCloudNotes(FolderItemViewModel folderItem) {
            var list = new List<string>();
            foreach (var note in folderItem.Notes) {
                list.Add(note.NoteName);
            }

            CloudHelper.MoveNotes(folderItem.FolderName, folderItem.RenamingName, list);
        }
    }
}
