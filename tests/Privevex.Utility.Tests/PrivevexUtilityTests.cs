using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using log4net.Appender;
using log4net.Config;
using Privevex.Utility;
using Xunit;

namespace Privevex.Utility.Tests
{
    public class PrivevexUtilityTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "PrivevexUtilityTests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void SettingsAreSavedReloadedHiddenAndRemoved()
        {
            string file = Path.Combine(_folder, "Settings.cfg");
            SettingsCollection settings = new SettingsCollection(file, "Test");
            settings.SetValue(@"Noah\Version", 4);
            settings.SetSetting("Load1", 25u, "Preferences");
            settings[@"Noah\Password", true] = "s3cret-value";
            settings.Save();

            SettingsCollection reloaded = new SettingsCollection(file);
            Assert.Equal(3, reloaded.Count);
            Assert.Equal(4, reloaded.GetValue(@"\Noah\Version", 2));
            Assert.Equal(25u, UInt32.Parse(reloaded.GetSetting("Load1").Value));
            Assert.Equal("s3cret-value", reloaded[@"Noah\Password"]);
            Assert.True(reloaded.GetSetting(@"Noah\Password").Hidden);
            Assert.DoesNotContain("s3cret", File.ReadAllText(file));

            Assert.True(reloaded.Remove(@"Noah\Version"));
            reloaded.Save();
            SettingsCollection third = new SettingsCollection(file);
            Assert.False(third.KeyExists(@"Noah\Version"));
            Assert.Equal("s3cret-value", third[@"Noah\Password"]);
        }

        [Fact]
        public void SaveKeepsValuesAnotherInstanceSavedMeanwhile()
        {
            string file = Path.Combine(_folder, "Settings.cfg");
            SettingsCollection first = new SettingsCollection(file);
            SettingsCollection second = new SettingsCollection(file);
            first["A"] = "a";
            first.Save();
            second["B"] = "b";
            second.Save();

            Assert.Equal(new[] { "A", "B" }, new SettingsCollection(file).AllKeys);
        }

        [Fact]
        public void UnreadableFileIsMovedAsideAndStartsEmpty()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "Settings.cfg");
            File.WriteAllText(file, "<Settings><item>");

            SettingsCollection settings = new SettingsCollection(file);

            Assert.Equal(0, settings.Count);
            Assert.False(File.Exists(file));
            Assert.Single(Directory.GetFiles(_folder, "Settings.cfg.*.err"));
        }

        [Fact]
        public void SerializableDictionaryRoundTripsThroughXml()
        {
            SerializableDictionary<string, int> dictionary = new SerializableDictionary<string, int>();
            dictionary.Add("one", 1);
            dictionary.Add("two", 2);
            XmlSerializer serializer = new XmlSerializer(typeof(SerializableDictionary<string, int>));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, dictionary);

            SerializableDictionary<string, int> read = (SerializableDictionary<string, int>)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal(dictionary, read);
        }

        [Fact]
        public void RegionTimerLogsOnlyRegionsOverTheWarningLevel()
        {
            MemoryAppender appender = new MemoryAppender();
            BasicConfigurator.Configure(appender);
            using (new RegionTimer("fast", 10000)) { }
            using (new RegionTimer("slow", 10)) { Thread.Sleep(50); }

            Assert.Single(appender.GetEvents());
            Assert.Contains("slow", appender.GetEvents()[0].RenderedMessage);
        }
    }
}
