/*
 * Checks that every resource key named in the program's code and markup is in the en-US
 * dictionary. It also checks that each language in LanguageHelper.Languages has the same keys in
 * the same order and is compiled into the assembly.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Notepad.Models;
using Xunit;

namespace Notepad.Tests
{
    public class LanguageDictionaryTests
    {
        private static readonly string SourceDir = FindSourceDir();

        private static string FindSourceDir()
        {
            // Walks up from the test output folder to the first folder holding src/Notepad; if no
            // folder does, dir becomes null and the loop throws.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "src", "Notepad")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "src", "Notepad");
        }

        private static string[] Keys(string code)
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var path = Path.Combine(SourceDir, "Resources", "Languages", code + ".xaml");
            // The keys are the x:Key attributes of the dictionary's top-level elements, in
            // document order.
            return XDocument.Load(path).Root.Elements().Select(e => (string)e.Attribute(x + "Key")).ToArray();
        }

        [Fact]
        public void EveryLanguageIsBuiltInWithTheKeysThatTheProgramUses()
        {
            var used = Directory.GetFiles(SourceDir, "*.*", SearchOption.AllDirectories)
                .Where(f => (f.EndsWith(".cs") || f.EndsWith(".xaml")) && !f.Contains("Languages") && !f.Contains("obj"))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"FindResource\(""(\w+)""\)|Resources\[""(\w+)""\]|DynamicResource (\w+)").Cast<Match>())
                .Select(m => m.Groups.Cast<Group>().Skip(1).First(g => g.Success).Value)
                .Concat(new[] { "RemoveFolderTitle", "RemoveNoteDescription", "DeleteNoteTitle", "DeleteNoteDescription", "RemoveNoteTitle" })
                .Distinct();
            var english = Keys("en-US");
            Assert.Empty(used.Except(english));

            // WPF compiles each XAML file into the assembly's g.resources under a lowercased .baml
            // path.
            var baml = new ResourceReader(typeof(LocalHelper).Assembly.GetManifestResourceStream("Notepad.g.resources"))
                .Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
            foreach (var code in LanguageHelper.Languages.Keys)
            {
                Assert.Equal(english, Keys(code));
                Assert.Contains($"resources/languages/{code.ToLowerInvariant()}.baml", baml);
            }
        }
    }
}
