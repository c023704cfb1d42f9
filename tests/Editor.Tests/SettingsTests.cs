/*
 * Tests that the settings manager reads values from an XML file and writes them back when one
 * changes. They also check that Settings acts as a configuration source whose keys follow the
 * channel values. The first test goes through the static SettingsManager.Settings, and the second
 * makes its own Settings object.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using VL.Core;
using VL.UI.Core;
using Xunit;

namespace Editor.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsAreReadFromTheFileAndSavedOnChange()
        {
            var file = Path.Combine(Path.GetTempPath(), "editor-tests-settings.xml");
            // The file sets only two settings, so FloatPrecision keeps its default of 3.
            File.WriteAllText(file, "<Settings><Setting Name=\"AutoBackupMinutes\">7</Setting><Setting Name=\"ShowOrigin\">True</Setting></Settings>");
            var manager = new SettingsManager("dark.css", NullLogger.Instance);

            manager.Load(file);

            var settings = SettingsManager.Settings;
            Assert.Equal(7, settings.AutoBackupMinutes.Value);
            Assert.True(settings.ShowOrigin.Value);
            Assert.Equal(3, settings.FloatPrecision.Value);

            // Changing a value writes the file again, and AutoBackupMinutes, which is unchanged,
            // is written too.
            settings.FloatPrecision.Value = 5;

            var saved = XElement.Load(file).Elements("Setting").ToDictionary(e => (string)e.Attribute("Name"), e => e.Value);
            Assert.Equal("5", saved["FloatPrecision"]);
            Assert.Equal("7", saved["AutoBackupMinutes"]);
        }

        [Fact]
        public void SettingsAreChannelsWithDefaultsAndConfigurationKeys()
        {
            var settings = new Settings();
            // The Settings object itself is added as the configuration source.
            var configuration = new ConfigurationBuilder().Add(settings).Build();

            Assert.Equal(5000, settings.LogBufferLength.Value);
            // LogBufferLength appears under the key LogRecorderOptions:Capacity.
            Assert.Equal("5000", configuration["LogRecorderOptions:Capacity"]);
            Assert.Equal("Information", configuration["LogRecorderOptions:Threshold"]);

            settings.LogBufferLength.Value = 100;
            // The built configuration reads the new channel value without being built again.
            Assert.Equal("100", configuration["LogRecorderOptions:Capacity"]);

            // Settings without a category are kept but not shown in a settings browser.
            Assert.Contains(settings.LogViewState, settings.Channels);
            Assert.DoesNotContain(settings.LogViewState, settings.BrowsableChannels);
            Assert.Contains(settings.Stylesheet, settings.BrowsableChannels);
            Assert.Equal("Stylesheet", SettingsHelper.GetKeyName(settings.Stylesheet));

            // Thorough hotswap switches the runtime's hotswap flags.
            settings.ThoroughHotswap.Value = false;
            // Turning ThoroughHotswap off clears AllowDisguise, and turning it on sets AllowSelf.
            Assert.False(VLObjectRuntimeBehavior.AllowDisguise);
            settings.ThoroughHotswap.Value = true;
            Assert.True(VLObjectRuntimeBehavior.AllowSelf);
        }
    }
}
