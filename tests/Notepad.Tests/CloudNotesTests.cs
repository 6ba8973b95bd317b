using System;
using System.IO;
using NetPowerPay;
using NetPowerPay.Models;
using Notepad.Models;
using Xunit;

namespace Notepad.Tests
{
    /// <summary>
    /// Cloud notes and notebooks through CloudHelper, against the object store stand-in in a temporary folder.
    /// </summary>
    public class CloudNotesTests : IDisposable
    {
        private readonly string storeDir = Path.Combine(Path.GetTempPath(), "store" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets new folders. The last part,
        /// Diary, becomes the notebook name that the listings return.
        /// </summary>
        private readonly string localDir = Path.Combine(Path.GetTempPath(), "local" + Guid.NewGuid().ToString("N"), "Diary");

        public CloudNotesTests()
        {
            Environment.SetEnvironmentVariable("QINIU_STORE_DIR", storeDir);
            PayManager.CurrentUser = new UserInfo { LoginWay = LoginWay.Account, UserID = "user1", DisplayName = "Someone" };
            Directory.CreateDirectory(localDir);
        }

        public void Dispose()
        {
            PayManager.CurrentUser = null;
            if (Directory.Exists(storeDir))
                Directory.Delete(storeDir, true);
            Directory.Delete(Path.GetDirectoryName(localDir), true);
        }

        private void Upload(string noteName)
        {
            var path = Path.Combine(localDir, noteName + ".xaml");
            File.WriteAllText(path, noteName);
            Assert.True(CloudHelper.UploadNote(path));
        }

        [Fact]
        public void UploadedNotesAreListedUnderTheUsersNotebooks()
        {
            Upload("Note1");
            Upload("Note2");

            Assert.Equal(new[] { "Diary" }, CloudHelper.LoadFolderNames());
            Assert.Equal(new[] { "Note1", "Note2" }, CloudHelper.LoadNoteNames("Diary"));
            Assert.False(CloudHelper.UploadNote(Path.Combine(localDir, "Missing.xaml")));

            // A user signed in another way is keyed by display name.
            PayManager.CurrentUser = new UserInfo { LoginWay = LoginWay.WeChat, UserID = "user1", DisplayName = "Someone" };
            Assert.Empty(CloudHelper.LoadFolderNames());
            // The display name user1 equals the account user's UserID, so this user lands on the
            // same cloud folder and sees Diary.
            PayManager.CurrentUser = new UserInfo { LoginWay = LoginWay.WeChat, UserID = "user2", DisplayName = "user1" };
            Assert.Equal(new[] { "Diary" }, CloudHelper.LoadFolderNames());
        }

        [Fact]
        public void MovingAndDeletingCloudNotesFollowTheServiceCodes()
        {
            Upload("Note1");
            Upload("Note2");

            Assert.True(CloudHelper.MoveNote("Diary", "Note1", "Diary", "Renamed"));
            // The target exists, and the source is gone.
            Assert.False(CloudHelper.MoveNote("Diary", "Note2", "Diary", "Renamed"));
            // The store answers 612 here, because Note1 is no longer at its old key.
            Assert.False(CloudHelper.MoveNote("Diary", "Note1", "Diary", "Other"));

            // Notebooks exist only as key prefixes, so once both notes leave Diary it is no longer
            // listed.
            CloudHelper.MoveNotes("Diary", "Work", new System.Collections.Generic.List<string> { "Renamed", "Note2" });
            Assert.Equal(new[] { "Work" }, CloudHelper.LoadFolderNames());
            // Names come back in ordinal key order, so Note2 precedes Renamed.
            Assert.Equal(new[] { "Note2", "Renamed" }, CloudHelper.LoadNoteNames("Work"));

            Assert.True(CloudHelper.DeleteNote("Work", "Note2"));
            // The second delete finds no object, which the store answers with 612.
            Assert.False(CloudHelper.DeleteNote("Work", "Note2"));
            Assert.Equal(new[] { "Renamed" }, CloudHelper.LoadNoteNames("Work"));

            // A deleted cloud notebook's notes go to the cloud bin.
            CloudHelper.MoveNotes("Work", ".RecycleBin", new System.Collections.Generic.List<string> { "Renamed" });
            Assert.Equal(new[] { ".RecycleBin" }, CloudHelper.LoadFolderNames());
            Assert.Equal(new[] { "Renamed" }, CloudHelper.LoadNoteNames(".RecycleBin"));
        }
    }
}
