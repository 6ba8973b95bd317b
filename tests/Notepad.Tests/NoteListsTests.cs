/*
 * Checks the pinned and uploaded name lists, the encoding detector and two stored settings. The
 * list tests use a unique temp directory that is created only when a test needs it, so the first
 * reads find no list at all. The settings test changes shared configuration and restores it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Notepad.Models;
using Notepad.ViewModels;
using Xunit;

namespace Notepad.Tests
{
    /// <summary>
    /// The pinned and uploaded lists kept beside the notes, their encoding, and the settings.
    /// </summary>
    [Collection("config.xml")]
    public class NoteListsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "notes" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            foreach (var name in new[] { "topmost.ini", "uploaded.ini" })
                File.Delete(dir + @"\" + name);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        [Fact]
        public void PinnedNamesAreReadBackWithoutBlankLines()
        {
            // With no directory or list file yet, reading yields an empty list rather than
            // failing.
            Assert.Empty(TopMostLogger.ReadTopMostInfo(dir));

            TopMostLogger.WriteTopMostInfo(dir, new List<string> { "Note1", "", "  ", "Note 3" });

            // Empty and whitespace-only entries are dropped, while the space inside Note 3 is
            // kept.
            Assert.Equal(new[] { "Note1", "Note 3" }, TopMostLogger.ReadTopMostInfo(dir));
        }

        [Fact]
        public void UploadedNamesKeepTheEncodingOfTheExistingFile()
        {
            Assert.Empty(UploadedLogger.ReadUploadedInfo(dir));
            Directory.CreateDirectory(dir);
            // Writes an existing list as UTF-16 little-endian with a byte order mark.
            File.WriteAllText(dir + @"\uploaded.ini", "Старое\n", Encoding.Unicode);

            UploadedLogger.WriteUploadedInfo(dir, new List<string> { "Заметка", " ", "笔记1" });

            // Only the new names come back, so writing replaces the old content instead of
            // appending to it, and it still drops the blank entry.
            Assert.Equal(new[] { "Заметка", "笔记1" }, UploadedLogger.ReadUploadedInfo(dir));
            // The detector still reports UTF-16, which shows the writer reused the existing file's
            // encoding.
            Assert.Equal(Encoding.Unicode, Helpers.EncodingType.GetType(dir + @"\uploaded.ini"));
        }

        [Fact]
        public void TheEncodingIsReadFromTheByteOrderMarkOrTheBytes()
        {
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, "encoding.ini");
            // The first six cases open with a byte order mark. The second and third share their
            // first two bytes, so the detector must look further to tell UTF-32 from UTF-16. The
            // last two carry no mark and are judged by their bytes alone.
            var cases = new (byte[], Encoding)[]
            {
                (new byte[] { 0xEF, 0xBB, 0xBF, 0x41 }, Encoding.UTF8),
                (new byte[] { 0xFF, 0xFE, 0x00, 0x00 }, Encoding.UTF32),
                (new byte[] { 0xFF, 0xFE, 0x41, 0x00 }, Encoding.Unicode),
                (new byte[] { 0xFE, 0xFF, 0x00, 0x41 }, Encoding.BigEndianUnicode),
                (new byte[] { 0x2B, 0x2F, 0x76, 0x38 }, Encoding.UTF7),
                (new byte[] { 0x00, 0x00, 0xFE, 0xFF }, new UTF32Encoding(true, true)),
                // Under Mono the default encoding is UTF-8, so only Windows tells these two apart.
                (Encoding.UTF8.GetBytes("笔记 Заметка"), Encoding.UTF8),
                (new byte[] { 0x41, 0xC0, 0x41 }, Encoding.Default),
            };
            foreach (var (bytes, encoding) in cases)
            {
                File.WriteAllBytes(path, bytes);
                Assert.Equal(encoding, Helpers.EncodingType.GetType(path));
            }
        }

        [Fact]
        public void TheLanguageAndTheUploadPromptAnswerAreKept()
        {
            var before = Modes.ConfigHelper.NotPromptUpload;
            var language = Modes.ConfigHelper.Language;
            try
            {
                Modes.ConfigHelper.Language = "fr-FR";
                Assert.Equal("fr-FR", Modes.ConfigHelper.Language);
                // Setting the property stores the answer, and a fresh view model reads it back, so
                // the value lives in the configuration rather than in the instance.
                new UploadPromptViewModel { NotPromptUpload = true };
                Assert.True(new UploadPromptViewModel().NotPromptUpload);
                new UploadPromptViewModel { NotPromptUpload = false };
                Assert.False(Modes.ConfigHelper.NotPromptUpload);
            }
            finally
            {
                Modes.ConfigHelper.NotPromptUpload = before;
                Modes.ConfigHelper.Language = language ?? "";
            }
        }
    }
}
