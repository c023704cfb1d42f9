/*
 * Holds every editor preference as a reactive channel, and also acts as a
 * Microsoft.Extensions.Configuration source whose provider is this same object. The constructor
 * reflects over the class's own public properties. For each [Setting] property it builds one
 * channel, seeds it from its DefaultValue attribute and tags it with the property's attributes,
 * then collects the channels into Channels and the Category-bearing subset BrowsableChannels.
 * Channels that carry a ConfigurationKeyName are mirrored into the configuration Data dictionary
 * by Load, which reruns whenever one of them changes and raises a reload so configuration
 * consumers see the new value. The ThoroughHotswap channel is also pushed into static runtime
 * flags each time it changes.
 */
using System;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Lib.Reactive;

namespace VL.UI.Core
{
    /// <summary>
    /// Is both the configuration source and the provider it builds, so adding one instance to a
    /// configuration builder exposes the same channels the UI edits.
    /// </summary>
    public class Settings : ConfigurationProvider, IConfigurationSource
    {
        /// <summary>
        /// Every channel created from a [Setting] property, in reflection order, including settings
        /// that have no Category.
        /// </summary>
        public ImmutableArray<IChannel> Channels { get; }

        /// <summary>
        /// Subset of Channels whose SettingAttribute has a non-null Category; CheckVersionOnStartup
        /// ("Startup") is here, while LogViewState, declared with a bare Setting(), is not.
        /// </summary>
        public ImmutableArray<IChannel> BrowsableChannels { get; }

        /// <summary>
        /// The property loop must run first: the subscriptions and InitThoroughHotswap below read
        /// Channels and ThoroughHotswap, which stay empty or null until the reflected channels are
        /// assigned.
        /// </summary>
        public Settings()
        {
            var allChannels = ImmutableArray.CreateBuilder<IChannel>();
            var browsableChannels = ImmutableArray.CreateBuilder<IChannel>();
            // Only public properties are returned, so a [Setting] on a field or on a non-public
            // property is ignored; ShowLinesAndGaps below is a field and never enters Channels.
            foreach (var p in typeof(Settings).GetProperties())
            {
                var settingAttribute = p.GetCustomAttribute<SettingAttribute>();
                if (settingAttribute != null)
                {
                    // The value type comes from the first generic argument of the property type,
                    // so IChannel<int> yields an int channel; every [Setting] property therefore
                    // has to be a generic type whose first argument is the value type.
                    var channel = ChannelHelpers.CreateChannelOfType(p.PropertyType.GenericTypeArguments[0]);
                    // Without a DefaultValue attribute the channel keeps the initial value
                    // CreateChannelOfType gives it.
                    var defaultValueAttribute = p.GetCustomAttribute<DefaultValueAttribute>();
                    // The default is written before any subscription from this constructor exists,
                    // so the Load handlers added below are not triggered by seeding defaults.
                    if (defaultValueAttribute != null)
                    {
                        ((IInternalChannel)channel).SetObjectDirectly(defaultValueAttribute.Value, null);
                    }

                    // The attribute spread starts with a SettingKeyNameAttribute holding the
                    // property name, followed by every attribute declared on the property
                    // (Setting, DefaultValue, Range, ConfigurationKeyName and so on), so the
                    // channel carries its own metadata; the TryGetAttribute checks below rely on
                    // it.
                    channel.AttributesChannel.Value = p.GetCustomAttributes()
                        .StartWith(new SettingKeyNameAttribute(p.Name))
                        .ToSpread();

                    // Reflection assigns through the private setter and replaces any initializer
                    // value, so Snapping and ShowSnappingGuide end up holding the reflected
                    // channel rather than the one created in their initializers.
                    p.SetValue(this, channel);

                    allChannels.Add(channel);
                    // A bare Setting() leaves Category null, so that setting is kept in Channels
                    // but left out of the browsable list.
                    if (settingAttribute.Category != null)
                    {
                        browsableChannels.Add(channel);
                    }
                }
            }
            // Both builders are frozen only after the loop, so both arrays keep the property
            // order.
            Channels = allChannels.ToImmutable();
            BrowsableChannels = browsableChannels.ToImmutable();

            // Only channels tagged with ConfigurationKeyName feed the configuration Data, so only
            // their changes rerun Load; among the properties below these are UseWarpDevice,
            // LogBufferLength and LogSeverityThreshold.
            foreach (var channel in Channels)
            {
                // ChannelOfObject gives a uniform object view whatever the value type; the handler
                // ignores the value because Load rereads every keyed channel anyway.
                if (channel.TryGetAttribute<ConfigurationKeyNameAttribute>(out _))
                {
                    ((IChannel<object>)channel.ChannelOfObject).Subscribe(_ => Load());
                }
            }

            // Runs last because it reads ThoroughHotswap, which is null until the loop above
            // assigns it.
            InitThoroughHotswap();
        }

        
        /// <summary>
        /// Pattern for each setting: an IChannel&lt;T&gt; property with a private setter, left null
        /// by its declaration and filled by the constructor, with DefaultValue supplying the
        /// initial value as an object of T (here true).
        /// </summary>
        [Setting(Category = "Startup",
            Label = "Check for new version on startup",
            Description = "Check for the availability of a new version of fenrolio.",
            Tags = "update")]
        [DefaultValue(true)]
        public IChannel<bool> CheckVersionOnStartup { get; private set; }

        [Setting(Category = "Startup",
            Label = "New document on startup",
            Description = "Create a new document on startup, if no document is loaded via commandline arguments.")]
        [DefaultValue(true)]
        public IChannel<bool> NewDocumentIfNoneLoaded { get; private set; }

        [Setting(Category = "Startup",
            Label = "Open previous windows",
            Description = "Open windows from a previous session. Does not include any .vl documents.")]
        [DefaultValue(true)]
        public IChannel<bool> OpenPreviousWindows { get; private set; }

        [Setting(Category = "Startup",
            Label = "Open previous documents",
            Description = "Open documents from a previous session.")]
        [DefaultValue(false)]
        public IChannel<bool> OpenPreviousDocuments { get; private set; }

        [Setting(
           Category = "General",
           Label = "Show Learn tab when opening Helpbrowser",
           Description = "Start with the Learn tab whenever opening the Helpbrowser.")]
        [DefaultValue(false)]
        public IChannel<bool> LearnIsDefaultTab { get; private set; }   

        [Setting(
            Category = "General",
            Label = "Auto backup",
            Description = "Automatically save a periodic backup of open .vl documents.",
            Tags = "save")]
        [DefaultValue(true)]
        public IChannel<bool> AutoBackup { get; private set; }

        /// <summary>
        /// Range is only stored among the channel's attributes; nothing in this class clamps the
        /// value to 1..999.
        /// </summary>
        [Setting(
            Category = "General",
            Label = "Auto backup period",
            Description = "The number of minutes between backups.",
            Tags = "save")]
        [Range(Min = 1, Max = 999)]
        [DefaultValue(5)]
        public IChannel<int> AutoBackupMinutes { get; private set; }


        /// <summary>
        /// ConfigurationKeyName ties this channel to a configuration key, so its value also appears
        /// in the provider's Data, and each change raises a configuration reload.
        /// </summary>
        [Setting(
            Category = "General",
            Label = "Use WARP device for editor UI",
            Description = "Use Windows Advanced Rasterization Platform (WARP) software renderer instead of hardware GPU for the patch editor. Useful for compatibility or when hardware acceleration is unavailable. Viewers relying on shared textures will no longer work.",
            Tags = "graphics gpu rendering d3d")]
        [DefaultValue(false)]
        [ConfigurationKeyName("EglDeviceOptions:UseWarpDevice")] 
        public IChannel<bool> UseWarpDevice { get; private set; }


        [Setting(
            Category = "Inspector",
            Label = "Float Precision",
            Description = "Number of digits to display after the decimal separator.")]
        [Range(Min = 1, Max = 999)]
        [DefaultValue(3)]
        public IChannel<int> FloatPrecision { get; private set; }

        [Setting(
            Category = "Inspector",
            Label = "Collapsed on open",
            Description = "Pin values are collapsed by default")]
        [DefaultValue(true)]
        public IChannel<bool> InspectorPinsCollapsed { get; private set; }

                
        [Setting(Category = "Patch",
            Label = "Show grid and origin",
            Description = "Grid: 2000 x 2000 [80 x 80]")]
        [DefaultValue(false)]
        public IChannel<bool> ShowOrigin { get; private set; }

        [Setting(Category = "Patch",
            Label = "Mouse wheel zooms",
            Description = "Mouse wheel zooms, + ALT pans vertically, + SHIFT pans horizontally. Otherwise mouse wheel pans vertically, + CTRL zooms.",
            Tags = "pan alt ctrl shift")]
        [DefaultValue(true)]
        public IChannel<bool> MouseWheelZooms { get; private set; }

        [Setting(Category = "Patch",
            Label = "Press SPACE to pan",
            Description = "Enables panning with a left mouse drag while the SPACE bar is pressed.",
            Tags = "")]
        [DefaultValue(false)]
        public IChannel<bool> PressSpaceToPan { get; private set; }

        [Setting(Category = "Patch",
            Label = "Browsable packages",
            Description = "Whether or not documents of installed packages are browsable. It affects the behavior of the `Open` command as well as the global search.")]
        [DefaultValue(false)]
        public IChannel<bool> ArePackagesBrowsable { get; private set; }

        [Setting(Category = "Patch",
            Label = "Show assignment-icon on nodes",
            Description = "Shows a little circle left of a node if it has an explicit operation assignment set.")]
        [DefaultValue(false)]
        public IChannel<bool> NodeShowAssignmentIcon { get; private set; }

        [Setting(Category = "Patch",
            Label = "IOBox editable with left mouse button",
            Description = "NOTE: This requires to move IOBoxes by grabbing their labels rather than their own body!")]
        [DefaultValue(false)]
        public IChannel<bool> DraggingOnValueEditorEditsValue { get; private set; }
 
        [Setting(Category = "Patch",
            Label = "IOBox defaults to horizontal drag",
            Description = "NOTE: You can overwrite this on the IOBox itself.")]
        [DefaultValue(false)]
        public IChannel<bool> DraggingOnValueEditorHorizontal { get; private set; }

        /// <summary>
        /// The initializer runs before the constructor body, which then overwrites the property
        /// with the reflected channel; that channel's initial value comes from DefaultValue, true
        /// here.
        /// </summary>
        [Setting(Category = "Patch",
            Label = "Snapping",
            Description = "Enables snapping to nearby pins and other connectable elements.")]
        [DefaultValue(true)]
        public IChannel<bool> Snapping { get; private set; } = Channel.Create<bool>(true);

        /// <summary>
        /// As with Snapping, the initializer channel is replaced in the constructor, and the
        /// reflected channel starts from DefaultValue false.
        /// </summary>
        [Setting(Category = "Patch",
            Label = "Show Snapping Guide",
            Description = "Shows a line to the winning connectable that we align to.")]
        [DefaultValue(false)]
        public IChannel<bool> ShowSnappingGuide { get; private set; } = Channel.Create<bool>(false);

        /// <summary>
        /// Has no SettingAttribute, so this channel is in neither Channels nor BrowsableChannels,
        /// never reaches the configuration Data, and keeps its initializer value.
        /// </summary>
        public IChannel<bool> ShowCursor { get; private set; } = Channel.Create<bool>(false);
        /// <summary>
        /// A public field, not a property, so the reflection over properties never sees it.
        /// </summary>
        public IChannel<bool> ShowLinesAndGaps = Channel.Create<bool>(false);
    

        [Setting(Category = "Debug",
            Label = "Pause on error",
            Description = "In case a runtime error occurs, pause the execution.",
            Tags = "runtime")]
        [DefaultValue(false)]
        public IChannel<bool> RuntimePauseOnError { get; private set; }

        [Setting(Category = "Debug",
            Label = "Jump to error",
            Description = "In case the execution is paused due to a runtime error, bring the node into view that caused the error.",
            Tags = "runtime")]
        [DefaultValue(true)]
        public IChannel<bool> RuntimeAutoJumpToError { get; private set; }


        [Setting(Category = "Tooltip",
            Label = "Scaling",
            Description = "Size of the tooltip.",
            Tags = "size")]
        [Range(Min = 1, Max = 1000)]
        [DefaultValue(100)]
        public IChannel<int> TooltipScaling { get; private set; }

        [Setting(
            Category = "Tooltip",
            Label = "Show timings",
            Description = "")]
        [DefaultValue(true)]
        public IChannel<bool> TooltipShowTimings { get; private set; }

        [Setting(Category = "Tooltip",
            Label = "Show advanced timings",
            Description = "Show timings for individual operation calls on Process nodes.",
            Tags = "detail")]
        [DefaultValue(false)]
        public IChannel<bool> TooltipShowAdvancedTimings { get; private set; }

        [Setting(Category = "Tooltip",
            Label = "Show documentation",
            Description = "Display summary and remarks for nodes, if available.",
            Tags = "help")]
        [DefaultValue(true)]
        public IChannel<bool> TooltipShowDocumentation { get; private set; }       

        
        [Setting(Category = "Tooltip",
            Label = "Show origin of nodes",
            Description = "Show the path to the file where a node is defined.",
            Tags = "symbol source")]
        [DefaultValue(false)]
        public IChannel<bool> TooltipShowSymbolSource { get; private set; }       

        [Setting(Category = "Tooltip",
            Label = "Show object details",
            Description = "Display more details for patched objects when hovering pins.")]
        [DefaultValue(false)]
        public IChannel<bool> TooltipShowObjects { get; private set; }

        [Setting(Category = "Tooltip",
            Label = "Show operations",
            Description = "Display the operations the element is part of.")]
        [DefaultValue(true)]
        public IChannel<bool> TooltipShowOperation { get; private set; }
        
        [Setting(Category = "Tooltip",
            Label = "Show elements ID",
            Description = "Show the ID of the code element.",
            Tags = "local")]
        [DefaultValue(false)]
        public IChannel<bool> TooltipShowLocalID { get; private set; }        

        [Setting(Category = "Tooltip",
            Label = "Delay in milliseconds",
            Description = "Applies to tooltips on nodes and links.")]
        [Range(Min = 1, Max = 1000)]
        [DefaultValue(250)]
        public IChannel<int> TooltipStdDelayInMilliSeconds { get; private set; }

        [Setting(Category = "Tooltip",
            Label = "Use classic tooltip",
            Description = "Enable, in case you have problems with the tooltips.")]
        [DefaultValue(false)]
        public IChannel<bool> TooltipClassic { get; private set; }

        [Setting(
            Category = "Tooltip",
            Label = "Number of items to be shown",
            Description = "How many items of a spread or dictionary do you want to see?")]
        [Range(Min = 1, Max = 32)]
        [DefaultValue(3)]
        public IChannel<int> TooltipNumberOfItemsOfCollection { get; private set; }

        /// <summary>
        /// DefaultValue alone has no effect here, because the constructor only handles properties
        /// with a SettingAttribute; the initial false comes from Channel.Create.
        /// </summary>
        [DefaultValue(false)]
        public IChannel<bool> TooltipShowMoreInfo { get; private set; } = Channel.Create(false);


        [Setting(Category = "Frame Recorder",
            Label = "Gif FPS",
            Description = "The framerate at which gifs are recorded.")]
        [Range(Min = 1, Max = 60)]
        [DefaultValue(25)]
        public IChannel<int> RecorderFPS { get; private set; }

        [Setting(Category = "Frame Recorder",
            Label = "Gif Quality",
            Description = @"Sets the quality of color quantization (conversion of images to the maximum 256 colors allowed by the GIF specification). Higher values produce better colors, but slow processing significantly. Lower values will speed up the quantization pass at the cost of lower image quality.")]
        [Range(Min = 1, Max = 100)]
        [DefaultValue(10)]
        public IChannel<int> RecorderQuality { get; private set; }

        [Setting(Category = "Frame Recorder",
            Label = "Open .gif after recording",
            Description = "Opens the newly created .gif with the associated application.")]
        [DefaultValue(false)]
        public IChannel<bool> RecorderAutoOpen { get; private set; }

        [Setting(Category = "Node Browser",
            Label = "Enable Connectable Nodes mode",
            Description = "Show only connectable nodes when opening the NodeBrowser with a link at hand",
            Tags = "code completion, intellisense")]
        [DefaultValue(false)]
        public IChannel<bool> NodeBrowserEnableIntelligentFiltering { get; private set; }

        [Setting(Category = "Node Browser",
            Label = "Enable advanced aspect",
            Description = "Have the advanced aspect in the NodeBrowser active by default when fenrolio starts.")]
        [DefaultValue(false)]
        public IChannel<bool> NodeBrowserEnableAdvanced { get; private set; }

        [Setting(Category = "Node Browser",
            Label = "Enable experimental aspect",
            Description = "Have the experimental aspect in the NodeBrowser active by default when fenrolio starts.")]
        [DefaultValue(false)]
        public IChannel<bool> NodeBrowserEnableExperimental { get; private set; }

        [Setting(Category = "Node Browser",
            Label = "Enable external aspect",
            Description = "Have the external aspect in the NodeBrowser active by default when fenrolio starts.")]
        [DefaultValue(true)]
        public IChannel<bool> NodeBrowserEnableExternal { get; private set; }
        [Setting(Category = "Node Browser",
            Label = "When in doubt show pin choices",
            Description = "Overloads: Focus on the differences between the node signatures (the pins).")]
        [DefaultValue(false)]
        public IChannel<bool> NodeBrowserEnablePinChoices { get; private set; }

        /// <summary>
        /// String-valued setting whose default is the text "460 x 480".
        /// </summary>
        [Setting(Category = "Node Browser",
            Label = "Size",
            Description = "Size of the Node Browser. Gets set any time you resize it.",
            Tags = "size")]
        [DefaultValue("460 x 480")]
        public IChannel<string> SymbolBrowserSize { get; private set; }

        [Setting(Category = "Channel Browser",
           Label = "Monitor in Background",
           Description = "Monitor channels that are currently not visible in the browser. You can later look at them and see the past values. This only works if the Channel Browser is visibile t")]
        [DefaultValue(true)]
        public IChannel<bool> ChannelBrowserMonitorInBackground { get; private set; }
        
        [Setting(Category = "Links",
            Label = "Show Tooltip",
            Description = "Whether or not to show tooltips when hovering links. When disabled, pressing CTRL while hovering a link will still show its tooltip.")]
        [DefaultValue(true)]
        public IChannel<bool> ShowToolTipOnLinks { get; private set; }
        
        [Setting(Category = "Links",
            Label = "Dragging on connector starts link",
            Description = "Start links from pins, pads and control points on drag, rather than on mouse up. NOTE: This requires to move pads by grabbing their labels rather than their own body!")]
        [DefaultValue(false)]
        public IChannel<bool> DraggingOnConnectorStartsLink { get; private set; }

        [Setting(Category = "Links",
            Label = "Dropping a link creates element",
            Description = "OFF: When starting a link with a drag gesture, you may release the mouse button any time without any consequence. \r\nON: Releasing the mouse button opens the node browser or creates an element right away, if modifier keys are pressed.")]
        [DefaultValue(false)]
        public IChannel<bool> DroppingALinkEndsIt { get; private set; }

        [Setting(Category = "Links",
            Label = "Enable auto link segmentation",
            Description = "Links attempt to avoid regions and nodes they are connected to.")]
        [DefaultValue(true)]
        public IChannel<bool> LinkAutoSegmentation { get; private set; }


        [Setting(Category = "Links",
            Label = "DragStart area",
            Description = "")]
        [Range(Min = 1, Max = 999)]
        [DefaultValue(4)]
        public IChannel<int> MouseDragStartArea { get; private set; }

        
        [Setting(Category = "Links",
            Label = "LinkSnapping area Size",
            Description = "")]
        [Range(Min = 1, Max = 999)]
        [DefaultValue(25)]
        public IChannel<int> LinkSnappingAreaSize { get; private set; }

        
        [Setting(Category = "Links",
            Label = "LinkSnapping area size small",
            Description = "")]
        [Range(Min = 1, Max = 999)]
        [DefaultValue(16)]
        public IChannel<int> LinkSnappingAreaSizeSmall { get; private set; }


        [Setting(Category = "Miscellaneous",
            Label = "Auto reload documents",
            Description = "This can be useful when you need to run the same document on multiple PCs: Load the document via a network share from the server and enable this setting, to have client PCs reload the document when it was changed on the server.")]
        [DefaultValue(false)]
        public IChannel<bool> AutoReloadDocuments { get; private set; }

        [Setting(Category = "Miscellaneous",
            Label = "New document asks for destination",
            Description = "When saving a new document for the first time, it asks for its destination rather than defaulting to the \\Sketches folder.")]
        [DefaultValue(false)]
        public IChannel<bool> DocumentAskOnFirstSave { get; private set; }

        [Setting(Category = "Miscellaneous",
            Label = "Show warning on experimental nodes",
            Description = "To better see when you're using experimental nodes.")]
        [DefaultValue(false)]
        public IChannel<bool> NodeShowWarningIfExperimental { get; private set; }

        /// <summary>
        /// As with TooltipShowMoreInfo, this is not reflected: the initial true comes from
        /// Channel.Create, and the constructor never reads the DefaultValue attribute.
        /// </summary>
        [DefaultValue(true)]
        public IChannel<bool> NodeShowImplementationIcon { get; private set; } = Channel.Create(true);


        /// <summary>
        /// Mirrored into configuration: Load writes its value as a string, so the default 5000
        /// becomes "5000" under this key.
        /// </summary>
        [Setting(Category = "Miscellaneous",
           Label = "Log buffer length",
           Description = "Log messages exceeding this number will cause older messages to be dropped. Increasing this number may degrade performance of the Log window.")]
        [Range(Min = 1, Max = 100000)]
        [DefaultValue(5000)]
        [ConfigurationKeyName("LogRecorderOptions:Capacity")]
        public IChannel<int> LogBufferLength { get; private set; }


        /// <summary>
        /// The range starts at 0 here, unlike the other int settings, which start at 1 or higher.
        /// </summary>
        [Setting(Category = "Miscellaneous",
            Label = "File watcher delay in milliseconds",
            Description = "When a file changes on disk, the file watcher waits for this amount of time before reacting to the change.")]
        [Range(Min = 0, Max = 10000)]
        [DefaultValue(500)]
        public IChannel<int> FileWatcherDelay { get; private set; }


        /// <summary>
        /// Besides being a normal setting, this channel drives the static hotswap flags wired up in
        /// InitThoroughHotswap.
        /// </summary>
        [Setting(
            Category = "Runtime",
            Label = "Thorough Hotswap",
            Description = "Prefer thorough hotswap over performance penalties when editing while running. \r\nLess state gets lost when the program changes. Less restarts as there are less situations where outdated objects manage to stick around. \r\nAllows outdated objects to swap on the fly in more scenarios.",
            Tags = "swap")]
        [DefaultValue(true)]
        public IChannel<bool> ThoroughHotswap { get; private set; }

        [Setting(Category = "Runtime",
            Label = "High precision timer",
            Description = "Sacrifice CPU cycles for more precise main loop timings.",
            Tags = "mainloop")]
        [DefaultValue(true)]
        public IChannel<bool> HighPrecisionTimer { get; private set; }

        /// <summary>
        /// No Category, so it is stored but not browsable; Load writes the enum with ToString, so
        /// LogLevel.Information becomes "Information".
        /// </summary>
        [Setting()]
        [DefaultValue(LogLevel.Information)]
        [ConfigurationKeyName("LogRecorderOptions:Threshold")]
        public IChannel<LogLevel> LogSeverityThreshold { get; private set; }

        [Setting(Category = "Miscellaneous",
            Label = "HDE Font Size",
            Description = "Allows to change the font size for HDE Windows, like the Inspector")]
        [Range(Min = 12, Max = 50)]
        [DefaultValue(16)]
        public IChannel<int> FontSize { get; private set; }


        /// <summary>
        /// Not browsable because Setting() has no Category; its default is an empty string.
        /// </summary>
        [Setting()]
        [DefaultValue("")]
        public IChannel<string> LogViewState { get; private set; }

        /// <summary>
        /// Whether the navigation menu adds the nodes of the active document, alphabetically and by category
        /// (no Category: kept in the settings file, not browsable).
        /// </summary>
        [Setting()]
        [DefaultValue(false)]
        public IChannel<bool> NavigationShowNodeDropDown { get; private set; }

        /// <summary>
        /// Same non-browsable form as NavigationShowNodeDropDown above.
        /// </summary>
        [Setting()]
        [DefaultValue(false)]
        public IChannel<bool> NavigationShowCategoryDropDown { get; private set; }


        /// <summary>
        /// The default is the relative path text "dark.css"; this class neither resolves nor checks
        /// it.
        /// </summary>
        [Setting(
            Category = "Theme",
            Label = "Stylesheet",
            Description = "Path to a .css file",
            Tags = "theme")]
        [DefaultValue("dark.css")]
        public IChannel<string> Stylesheet { get; private set; }

        /// <summary>
        /// Implements IConfigurationSource by returning this instance as its own provider; Load
        /// runs first so Data is filled before the builder reads from it. The builder argument is
        /// not used.
        /// </summary>
        public IConfigurationProvider Build(IConfigurationBuilder builder)
        {
            Load();
            return this;
        }

        /// <summary>
        /// Replaces Data wholesale on every call rather than updating single keys, so the
        /// dictionary always matches the current set of keyed channels.
        /// </summary>
        public override void Load()
        {
            // Keys compare case-insensitively, as configuration keys do, so two channels whose
            // keys differ only by case would make ToDictionary throw. Values are ToString of the
            // current object (true becomes "True"), and a null value stays null.
            Data = Channels
                .Where(c => c.TryGetAttribute<ConfigurationKeyNameAttribute>(out _))
                .ToDictionary(c => SettingsHelper.GetConfigurationKey(c), c => c.Object?.ToString(), StringComparer.OrdinalIgnoreCase);

            // Signals the provider's reload token so consumers that watch the configuration
            // re-read after each Load.
            OnReload();
        }

        /// <summary>
        /// Links the ThoroughHotswap setting to the static VLObjectRuntimeBehavior flags of the
        /// runtime.
        /// </summary>
        private void InitThoroughHotswap()
        {
            // All three flags always receive the same value.
            void SetHotswapFlags(bool v)
            {
                VLObjectRuntimeBehavior.AllowDisguise = v;
                VLObjectRuntimeBehavior.AllowSelf = v;
                VLObjectRuntimeBehavior.AllowDisguiseInputMaybeAnything = v;
            }

            // Applies the current value at once so the flags match the setting before any change
            // notification arrives.
            SetHotswapFlags(ThoroughHotswap.Value);
            // Every later change of the setting rewrites all three flags through the same local
            // function.
            ThoroughHotswap.Subscribe(SetHotswapFlags);
        }
    }
}
