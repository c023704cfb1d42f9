using Microsoft.Extensions.Configuration;
using VL.Core;
using VL.Lib.Reactive;

namespace VL.UI.Core
{
    /// <summary>
    /// Reads the keys a settings channel is known by (from the attributes Settings gives it).
    /// </summary>
    public static class SettingsHelper
    {
        /// <summary>
        /// The name of the Settings property the channel belongs to.
        /// </summary>
        public static string GetKeyName(IChannel channel)
        {
            return channel.TryGetAttribute<SettingKeyNameAttribute>(out var a) ? a.Name : null;
        }

        /// <summary>
        /// The configuration key (ConfigurationKeyName attribute) the channel is published under.
        /// </summary>
        public static string GetConfigurationKey(IChannel channel)
        {
            return channel.TryGetAttribute<ConfigurationKeyNameAttribute>(out var a) ? a.Name : null;
        }
    }
}
