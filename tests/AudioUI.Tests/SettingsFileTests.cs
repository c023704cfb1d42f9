/*
 * Round-trips an audio settings XML file through the panel's reader and writer nodes, and checks
 * that a file-watching reader picks up a rewrite. Each test gets its own temporary file and an app
 * host that the constructor makes current and initializes. Dispose releases the frame, then the
 * host, then deletes the file. Read creates a new SettingsReader node for each call, so every call
 * parses the file on disk again.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using System.Xml.Linq;
using _VL_Audio_UI_.Audio.SettingsUI;
using _VL_Audio_UI_.Audio.SettingsUI.Config;
using VL.Core;
using Xunit;

namespace AudioUI.Tests
{
    /// <summary>
    /// The audio settings file: the panel's SettingsReader reads it into an AudioSettings record, the record is
    /// changed, and SettingsWriter writes it back.
    /// </summary>
    public class SettingsFileTests : IDisposable
    {
        sealed class TestHost : AppHost
        {
        }

        readonly TestHost host = new TestHost();
        readonly AppHost.Frame frame;
        /// <summary>
        /// A new GUID for each test instance gives every test its own file in the temp folder, so
        /// runs never overwrite each other's settings.
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), "audiosettings-" + Guid.NewGuid().ToString("N") + ".xml");

        public SettingsFileTests()
        {
            frame = host.MakeCurrent();
            host.Initialize(_VL_Audio_UI_.FdvhOQsiIB4NKB1rujALP9Initializer.Default);
        }

        public void Dispose()
        {
            frame.Dispose();
            host.Dispose();
            File.Delete(file);
        }

        AudioSettings_R Read()
        {
            var reader = SettingsReader_P.Create(NodeContext.Create(host));
            reader.Update(new VL.Lib.IO.Path(file), out var settings);
            // Blocks until the reader's observable yields its first record, and Timeout turns a
            // reader that never emits into a TimeoutException after 10 seconds.
            return settings.FirstAsync().Timeout(TimeSpan.FromSeconds(10)).Wait();
        }

        void WriteFile(int sampleRate) => File.WriteAllText(file,
            "<Settings><Driver><Name>ASIO Fireface</Name><SampleRate>" + sampleRate + "</SampleRate>" +
            "<InputChannels Count=\"2\" Offset=\"4\" /><OutputChannels Count=\"8\" Offset=\"0\" />" +
            "<WASAPIInputName>Line In</WASAPIInputName></Driver></Settings>");

        [Fact]
        public void SettingsAreReadChangedAndWritten()
        {
            WriteFile(44100);

            var settings = Read();
            // Split hands out all sixteen fields by position, so each named variable must sit at
            // its field's position, and the discards mark the fields this test ignores.
            settings.Split(out var driver, out _, out var sampleRate, out _, out _, out var inputCount, out var inputOffset, out _, out _,
                out var outputCount, out var outputOffset, out _, out _, out _, out var wasapiInput, out _);
            Assert.Equal(("ASIO Fireface", 44100, 2, 4, 8, 0, "Line In"), (driver, sampleRate, inputCount, inputOffset, outputCount, outputOffset, wasapiInput));

            // The setters are chained on their results, and only the final record goes to the
            // writer: sample rate 44100 to 48000, output count 8 to 2, output offset 0 to 6.
            var changed = settings.SetSampleRate(48000).SetOutputCount(2).SetOutputOffset(6);
            var writer = SettingsWriter_P.Create(NodeContext.Create(host));
            writer.Update(new VL.Lib.IO.Path(file), changed);

            var written = XDocument.Load(file).Root.Element("Driver");
            Assert.Equal("ASIO Fireface", written.Element("Name").Value);
            Assert.Equal("48000", written.Element("SampleRate").Value);
            Assert.Equal("2", written.Element("OutputChannels").Attribute("Count").Value);
            Assert.Equal("6", written.Element("OutputChannels").Attribute("Offset").Value);
            // The input offset was never changed, so this shows that the writer keeps a field it
            // was not asked to change (4, from WriteFile).
            Assert.Equal("4", written.Element("InputChannels").Attribute("Offset").Value);

            Read().SampleRate_(out var readBack, out _);
            Assert.Equal(48000, readBack);
        }

        [Fact]
        public void WatchedFileIsReadAgainWhenItChanges()
        {
            WriteFile(44100);
            var reader = SettingsReader_Filewatcher_P.Create(NodeContext.Create(host), new VL.Lib.IO.Path(file));
            reader.Update(out var settings);
            // FirstAsync skips rates until 96000 arrives, so the 44100 from the first read is
            // ignored. Replay keeps that value once connected, so a value that arrives before Wait
            // is not lost.
            var changed = settings.Select(s => { s.SampleRate_(out var rate, out _); return rate; }).FirstAsync(rate => rate == 96000).Replay();
            using (changed.Connect())
            {
                WriteFile(96000);
                Assert.Equal(96000, changed.Timeout(TimeSpan.FromSeconds(10)).Wait());
            }
            ((IDisposable)reader).Dispose();
        }
    }
}
