/*
 * Checks password creation and entry through their view models, with CloseAction set by hand in
 * place of a window, plus an AES round trip.
 */
using System;
using System.IO;
using Notepad.ViewModels;
using Xunit;

namespace Notepad.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, which keeps tests that share
    /// config.xml from running at the same time.
    /// </summary>
    [Collection("config.xml")]
    public class EncryptionPasswordTests
    {
        [Fact]
        public void ACreatedPasswordIsStoredEncryptedAndAcceptedOnlyWhenItMatches()
        {
            var create = new CreatePasswordViewModel { InputPassword = "open sesame", ConfirmPassword = "open sesam", PasswordPrompt = "a cave" };
            Assert.False(create.CanConfirm);
            create.ConfirmPassword = "open sesame";
            Assert.True(create.CanConfirm);
            bool? created = null;
            create.CloseAction = result => created = result;
            create.ConfirmCommand.Execute(null);
            Assert.True(created);

            // This is the config file under the user's local application data, which the confirm
            // command above wrote.
            var config = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"WMNotepad\config.xml"));
            Assert.Contains("EncryptionPassword", config);
            Assert.DoesNotContain("open sesame", config);

            var input = new InputPasswordViewModel();
            bool? accepted = null;
            input.CloseAction = result => accepted = result;
            Assert.Equal("a cave", input.PasswordPrompt);
            input.InputPassword = "open";
            input.ConfirmCommand.Execute(null);
            // A first wrong password sets only FirstError, and the second sets LastError. The
            // dialog stays open until the right password clears LastError and closes it with true.
            Assert.True(input.FirstError);
            Assert.False(input.LastError);
            input.ConfirmCommand.Execute(null);
            Assert.True(input.LastError);
            Assert.Null(accepted);
            input.InputPassword = "open sesame";
            input.ConfirmCommand.Execute(null);
            Assert.False(input.LastError);
            Assert.True(accepted);
        }

        [Fact]
        public void AesTextDecryptsWithTheIvItWasEncryptedWith()
        {
            var cipherText = Notepad.Models.EncryptHelper.AESEncrypt("a note", "open sesame", "short iv");
            Assert.Equal("a note", Notepad.Models.EncryptHelper.AESDecrypt(cipherText, "open sesame", "short iv"));
        }
    }
}
