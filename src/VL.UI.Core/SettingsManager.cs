using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using VL.Lib.Reactive;

namespace VL.UI.Core
{
    /// <summary>
    /// Holds the user's settings and their defaults. Load reads the settings file and from then on
    /// writes it again whenever a setting changes.
    /// </summary>
    public class SettingsManager
    {
        static Settings FSettings;
        static Settings FDefaultSettings;
        static SettingsManager FLoaded;

        /// <summary>
        /// The user's settings. Before a manager exists these are the defaults.
        /// </summary>
        public static Settings Settings => FSettings ??= new Settings();

        public static Settings DefaultSettings => FDefaultSettings ??= new Settings();

        string FFile;
        IDisposable FSubscription;

        public SettingsManager(string defaultStylesheet, ILogger logger)
        {
            Logger = logger;
            DefaultSettings.Stylesheet.Value = defaultStylesheet;
            Settings.Stylesheet.Value = defaultStylesheet;
        }

        public ILogger Logger { get; set; }

        /// <summary>
        /// Reads the values stored in the file (a missing file keeps the defaults) and saves the
        /// settings to that file on every later change.
        /// </summary>
        public void Load(string file)
        {
            FSubscription?.Dispose();
            FFile = file;
            FLoaded = this;

            if (File.Exists(file))
            {
                try
                {
                    var root = XElement.Load(file);
                    foreach (var channel in Settings.Channels)
                    {
                        var name = SettingsHelper.GetKeyName(channel);
                        var element = root.Elements("Setting").FirstOrDefault(e => (string)e.Attribute("Name") == name);
                        if (element == null)
                            continue;
                        try
                        {
                            channel.Object = FromString(element.Value, channel.ClrTypeOfValues);
                        }
                        catch (Exception e)
                        {
                            Logger?.LogWarning(e, "Setting {name} could not be read", name);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogError(e, "Settings file {file} could not be read", file);
                }
            }

            FSubscription = System.Reactive.Linq.Observable.Merge(Enumerable.Select(Settings.Channels, c => System.Reactive.Linq.Observable.Select(c.ChannelOfObject, _ => 0)))
                .Subscribe(_ => Save());
        }

        /// <summary>
        /// Opens the settings file (written first if no setting was changed yet) with the program the system opens it with.
        /// </summary>
        public static void OpenInEditor()
        {
            var manager = FLoaded;
            if (manager?.FFile == null)
                return;
            if (!File.Exists(manager.FFile))
                manager.Save();
            Process.Start(manager.FFile);
        }

        /// <summary>
        /// Shows the settings file in the file explorer (elsewhere than on Windows: opens its folder).
        /// </summary>
        public static void ShowInExplorer()
        {
            var file = FLoaded?.FFile;
            if (file == null)
                return;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Process.Start("explorer.exe", "/select, " + file);
            else
                Process.Start(Path.GetDirectoryName(Path.GetFullPath(file)));
        }

        /// <summary>
        /// Sets every setting back to its default value; the file is saved as on any change.
        /// </summary>
        public static void ResetToDefaults()
        {
            foreach (var channel in Settings.Channels)
            {
                var name = SettingsHelper.GetKeyName(channel);
                var defaultChannel = DefaultSettings.Channels.First(c => SettingsHelper.GetKeyName(c) == name);
                channel.Object = defaultChannel.Object;
            }
        }

        void Save()
        {
            if (FFile == null)
                return;
            try
            {
                var root = new XElement("Settings",
                    Settings.Channels.Select(c => new XElement("Setting",
                        new XAttribute("Name", SettingsHelper.GetKeyName(c)),
                        ToString(c.Object))));
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FFile)));
                root.Save(FFile);
            }
            catch (Exception e)
            {
                Logger?.LogError(e, "Settings file {file} could not be written", FFile);
            }
        }

        static string ToString(object value)
        {
            return value == null ? string.Empty : TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        static object FromString(string text, Type type)
        {
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }
}
