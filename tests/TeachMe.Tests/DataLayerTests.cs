/*
 * Runs the data layer against real files in a temporary folder of its own: dictionaries with their
 * separate priorities store, user and machine settings with their edit and check-out scopes,
 * window bounds kept per form name, path persistence, the subtitles importer and the inline test
 * runner. xUnit makes a new instance for each test, so the constructor creates a fresh folder and
 * Dispose deletes it with everything the test wrote. Most tests write through the public API and
 * then read back through a new object or a fresh Load, so the assertions see what reached the disk
 * rather than what stayed in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net.Appender;
using log4net.Config;
using TeachMe.Application;
using TeachMe.Application.Configuration;
using TeachMe.Application.Data;
using TeachMe.Application.Exceptions;
using TeachMe.Application.InlineTests;
using Xunit;

namespace TeachMe.Tests
{
    public class DataLayerTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits without hyphens, so two instances never share a
        /// folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "teachme-data-" + Guid.NewGuid().ToString("N"));

        public DataLayerTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The recursive delete also removes the dictionary, priorities and settings files the
            // test created.
            Directory.Delete(_dir, true);
        }

        private string In(string name)
        {
            return Path.Combine(_dir, name);
        }

        /// <summary>
        /// Builds a descriptor for a new entry; the callers pass a null example where an entry has
        /// none.
        /// </summary>
        private static EditedEntryDescriptor NewEntry(string from, string to, string example, Priority priority)
        {
            var descriptor = EditedEntryDescriptor.CreateNew();
            descriptor.From = from;
            descriptor.To = to;
            descriptor.Example = example;
            descriptor.Priority = priority;
            return descriptor;
        }

        [Fact]
        public void DictionaryEntriesAndPrioritiesAreReadBackFromTheFiles()
        {
            var userData = new DictionaryUserData { Path = In("words.xml"), Enabled = true };
            var dictionary = Dictionary.Create(new NewDictionaryData
            {
                UserData = userData, PrioritiesStore = new PrioritiesStore(_dir), Name = "Animals", Description = "Pets", From = "en", To = "cz"
            });
            dictionary.UpdateEntries(new List<EditedEntryDescriptor>
            {
                NewEntry("dog", "pes", "The dog barks.", Priority.High),
                NewEntry("cat", "kočka", null, Priority.Normal),
                NewEntry("mouse", "myš", null, Priority.Low)
            });
            Func<string, Entry> find = from => dictionary.Entries.Items.Values.Single(x => x.From == from);
            // A descriptor made from a stored entry keeps that entry's Id, so the second
            // UpdateEntries edits dog and cat rather than adding new entries.
            var dog = EditedEntryDescriptor.Create(find("dog"), dictionary.GetEntryPriority(find("dog").Id));
            dog.Example = null;
            dog.Priority = Priority.Normal;
            var cat = EditedEntryDescriptor.Create(find("cat"), dictionary.GetEntryPriority(find("cat").Id));
            cat.To = "kocour";
            cat.Example = "A cat.";
            cat.Priority = Priority.VeryLow;
            // A single update mixes two edits with the removal of mouse, by Id.
            dictionary.UpdateEntries(new List<EditedEntryDescriptor> { dog, cat, EditedEntryDescriptor.CreateRemoved(find("mouse").Id) });

            // A new Dictionary over the same user data and a new PrioritiesStore read both files
            // again, so nothing comes from the first object's memory.
            var read = new Dictionary(userData, new PrioritiesStore(_dir));
            Assert.Equal(new[] { "Animals", "Pets", "en", "cz" }, new[] { read.Entries.Name, read.Entries.Description, read.Entries.From, read.Entries.To });
            Assert.Equal(dictionary.Entries.Id, read.Entries.Id);
            var entries = read.Entries.Items.Values.OrderBy(x => x.From).Select(x => x.From + "|" + x.To + "|" + x.Example);
            // Concatenating a null Example gives the same string as an empty one, so "dog|pes|"
            // holds whether the cleared example reads back as null or as empty.
            Assert.Equal(new[] { "cat|kocour|A cat.", "dog|pes|" }, entries);
            Assert.Equal(Priority.VeryLow, read.GetEntryPriority(cat.Id));
            Assert.Equal(Priority.Normal, read.GetEntryPriority(dog.Id));
            // Only cat's VeryLow is expected in the store: dog reset to Normal and the removal of
            // mouse must both leave no stored item.
            Assert.Single(read.Priorities.Items);
        }

        [Fact]
        public void DictionaryFileThatIsMissingBrokenOrOfAnotherVersionIsRefused()
        {
            var store = new PrioritiesStore(_dir);
            // The three refused cases are a missing file, XML cut off inside its first tag, and a
            // well-formed file whose version attribute is 2.
            Assert.Throws<DictionaryException>(() => new Dictionary(new DictionaryUserData { Path = In("none.xml") }, store));
            File.WriteAllText(In("broken.xml"), "<Dictionary");
            Assert.Throws<DictionaryException>(() => new Dictionary(new DictionaryUserData { Path = In("broken.xml") }, store));
            File.WriteAllText(In("v2.xml"), "<Dictionary version=\"2\" id=\"" + Guid.NewGuid() + "\" from=\"en\" to=\"cz\" name=\"n\"><Entries /></Dictionary>");
            Assert.Throws<DictionaryException>(() => new Dictionary(new DictionaryUserData { Path = In("v2.xml") }, store));
        }

        [Fact]
        public void PriorityThatCannotBeSavedGivesTheDictionaryException()
        {
            var dictionary = Dictionary.Create(new NewDictionaryData
            {
                UserData = new DictionaryUserData { Path = In("words.xml") }, PrioritiesStore = new PrioritiesStore(_dir), Name = "n", From = "en", To = "cz"
            });
            // The entry makes the priorities file exist on disk; the FileStream below opens it
            // with FileMode.Open and would fail without it.
            dictionary.UpdateEntries(new List<EditedEntryDescriptor> { NewEntry("dog", "pes", null, Priority.Normal) });

            // Held open without write sharing, the priorities file cannot be written, as if read-only.
            using (new FileStream(dictionary.Priorities.Path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Keys.Single is the Id of the one entry. The write fails on the locked file and
                // is expected to surface as DictionaryException, not as the IOException
                // underneath.
                Assert.Throws<DictionaryException>(() => dictionary.SetEntryPriority(dictionary.Entries.Items.Keys.Single(), Priority.High));
            }
        }

        [Fact]
        public void UserSettingsAreSavedOnLastCheckInRevertedAndLoaded()
        {
            var path = In("UserSettings.xml");
            var settings = UserSettings.Load(path);
            // With no file yet, Load gives the defaults, in which EntryOpacity is 220.
            Assert.Equal(220, settings.EntryOpacity.Value);

            settings.CheckOut();
            using (settings.Edit())
            {
                settings.EntryOpacity.Value = 100;
            }
            // Ending the Edit scope writes nothing while the settings are checked out; only
            // CheckIn saves.
            Assert.False(File.Exists(path));
            settings.CheckIn();
            Assert.Equal(100, UserSettings.Load(path).EntryOpacity.Value);

            settings.CheckOut();
            settings.EntryOpacity.Value = 50;
            // Revert goes back to the value at CheckOut, 100, and the file keeps 100 because
            // nothing was saved.
            settings.Revert();
            Assert.Equal(100, settings.EntryOpacity.Value);
            Assert.Equal(100, UserSettings.Load(path).EntryOpacity.Value);

            File.WriteAllText(path, "not xml");
            // An unreadable file is expected to give the defaults again rather than throw.
            Assert.Equal(220, UserSettings.Load(path).EntryOpacity.Value);
        }

        [Fact]
        public void MachineSettingsAreSavedOnLastCheckInAndLoaded()
        {
            var path = In("MachineSettings.xml");
            bool created;
            var settings = MachineSettings.Load(path, out created);
            // created reports that no file existed, so the defaults were used.
            Assert.True(created);

            using (settings.Edit())
            {
                using (settings.Edit())
                {
                    settings.LastSettingsPageIndex = 3;
                }
                // Only the outermost Edit scope saves: after the inner one ends, the file still
                // does not exist.
                Assert.False(File.Exists(path));
            }
            Assert.Equal(3, MachineSettings.Load(path, out created).LastSettingsPageIndex);
            Assert.False(created);

            File.WriteAllText(path, "<MachineSettings><LastSettingsPageIndex>x");
            // A file cut off in the middle gives the default index 0, yet created stays false
            // because a file was there.
            Assert.Equal(0, MachineSettings.Load(path, out created).LastSettingsPageIndex);
            Assert.False(created);
        }

        [Fact]
        public void WindowProportionsKeepAFormsBoundsPerName()
        {
            bool created;
            var settings = MachineSettings.Load(In("MachineSettings.xml"), out created);
            using (var form = new System.Windows.Forms.Form { Name = "Editor" })
            {
                // Lock is called before Show. The bounds set after Show are expected to be stored
                // under the form's Name when it closes, and saved, because the second form locks
                // on settings freshly loaded from the file.
                WindowProportions.Lock(form, settings);
                form.Show();
                form.Bounds = new System.Drawing.Rectangle(30, 40, 350, 260);
                form.Close();
            }
            using (var form = new System.Windows.Forms.Form { Name = "Editor" })
            {
                WindowProportions.Lock(form, MachineSettings.Load(In("MachineSettings.xml"), out created));
                Assert.Equal(new System.Drawing.Rectangle(30, 40, 350, 260), form.Bounds);
            }
        }

        [Fact]
        public void PathsProviderMakesAPathPersistentAndBack()
        {
            // The program's own folder: other tests may point the special folders elsewhere.
            var path = Path.Combine(PathsProvider.DefaultThemesFolder, "blue.tme");
            var persistent = PathsProvider.MakePersistent(path);
            // The persistent form starts with "%", and MakeTransient must turn it back into
            // exactly the same path.
            Assert.StartsWith("%", persistent);
            Assert.Equal(path, PathsProvider.MakeTransient(persistent));
        }

        /// <summary>
        /// An empty subclass, there only because SubtitlesImporter takes a ThreadWorkerData.
        /// </summary>
        private class Worker : ThreadWorkerData
        {
        }

        [Fact]
        public void SubtitlesImporterTakesWordsWithTheirFirstSentence()
        {
            var srt = In("movie.srt");
            File.WriteAllText(srt, "1\n00:00:01,000 --> 00:00:02,000\nHello there, my friend.\n\n2\n00:00:03,000 --> 00:00:04,500\n<i>The friend is here!</i>\n\n" +
                                   "3\n00:00:05,000 --> 00:00:06,000\nHe sells items. Mr. Brown buys.\n");
            var importer = new SubtitlesImporter(new Worker(), new SrtImportContext
            {
                Files = new[] { srt }, CodeEncoding = "utf-8", ImportWordDelegate = (context, word) => word.Length > 2 && word != "there"
            });
            importer.Perform();

            Assert.Equal(new[] { "brown", "buys", "friend", "hello", "here", "items", "sells", "the" }, importer.Result.Keys.OrderBy(x => x));
            // "friend" occurs in two cues; the first sentence it appears in is kept, with its
            // punctuation.
            Assert.Equal("Hello there, my friend.", importer.Result["friend"].Text);
            // The italic tags of the second cue are gone from the stored sentence.
            Assert.Equal("The friend is here!", importer.Result["here"].Text);
            // A word that only ends like "Mr." closes its sentence; "Mr." itself does not.
            Assert.Equal("He sells items.", importer.Result["items"].Text);
            Assert.Equal("Mr. Brown buys.", importer.Result["brown"].Text);
        }

        [Fact]
        public void InlineTestsOfUtilitiesAllPass()
        {
            var appender = new MemoryAppender();
            // The MemoryAppender is added to the repository of Runner's assembly, so it collects
            // the runner's log messages.
            BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Runner).Assembly), appender);
            Runner.Test(typeof(Utilities));

            // Counts the Test attributes on the public methods of Utilities, one case per
            // attribute instance.
            var cases = typeof(Utilities).GetMethods().Sum(m => m.GetCustomAttributes(typeof(TestAttribute), true).Length);
            var outcomes = appender.GetEvents().Where(e => e.LoggerName == typeof(Runner).FullName)
                .Select(e => e.RenderedMessage).Where(m => m.StartsWith("Test ")).ToList();
            Assert.True(cases > 0);
            // Every case must log exactly "Test passed.", and there may be no other message
            // starting with "Test ", so one failed or skipped case breaks the sequence.
            Assert.Equal(Enumerable.Repeat("Test passed.", cases), outcomes);

            // A case may set only the result, for a method without parameters.
            Runner.Test(typeof(ParameterlessCase));
            // The last message from the runner's logger belongs to the single case of
            // ParameterlessCase.
            Assert.Equal("Test passed.", appender.GetEvents().Last(e => e.LoggerName == typeof(Runner).FullName).RenderedMessage);
        }

        public static class ParameterlessCase
        {
            /// <summary>
            /// Only Result is set, with no arguments, for a method that takes no parameters.
            /// </summary>
            [Test(Result = 1)]
            public static int One()
            {
                return 1;
            }
        }
    }
}
