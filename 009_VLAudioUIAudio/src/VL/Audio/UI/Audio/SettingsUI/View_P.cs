/*
 * Draws an audio settings panel with ImGui: an upper child region holds driver selection, either
 * ASIO or WASAPI device settings, and an error display, and a lower child region holds a status
 * bar coloured from a received theme. Create wraps the node context, and Update is meant to run
 * once per frame inside an ImGui window. Each sub-node is created lazily on first use and kept
 * across frames. The input's error text is pushed into a channel only when it changes, and the
 * Error_P node in the settings area reads that channel.
 */
using System;
using System.Numerics;
using ImGuiNET;
using VL.Core;
using VL.Core.Import;
using VL.ImGui;
using VL.Lib.Reactive;

namespace _VL_Audio_UI_.Audio.SettingsUI
{
    public sealed class View_P : IDisposable
    {
        private const string DocumentId = "FdvhOQsiIB4NKB1rujALP9";

        /// <summary>
        /// Padding vectors go through ToPixels (times 100, so 0.1 becomes 10 px), while
        /// SettingsSpacing is multiplied by the font size instead.
        /// </summary>
        private static readonly Vector2 SettingsPadding = new Vector2(0.1f, 0.11f);
        private static readonly Vector2 SettingsSpacing = new Vector2(1f, 0.22f);
        private static readonly Vector2 StatusBarPadding = new Vector2(0.1f, 0.08f);
        private static readonly Vector2 StatusBarSpacing = new Vector2(0.07f, 0.03f);
        /// <summary>
        /// With a 13 px font, the settings child gets a height of -80.6, which leaves 80.6 px at
        /// the bottom for the status bar.
        /// </summary>
        private const float StatusBarHeightInFontSizes = 6.2f;
        private const float IndentInFontSizes = 3f;
        private const ImGuiChildFlags ChildFlags = ImGuiChildFlags.AlwaysUseWindowPadding;
        private const ImGuiWindowFlags WindowFlags = ImGuiWindowFlags.NoScrollbar | ImGuiWindowFlags.NoScrollWithMouse;

        private readonly NodeContext nodeContext;
        private readonly IChannel<string> errorChannel;
        private Driver_P driver;
        private AsioSettings_P asioSettings;
        private WasapiSettings_P wasapiSettings;
        private Error_P error;
        private StatusBar_P statusBar;
        /// <summary>
        /// Stays false until the first Update, so the first frame always publishes the error, even
        /// when it is null.
        /// </summary>
        private bool hasLastError;
        private string lastError;

        private View_P(NodeContext nodeContext)
        {
            this.nodeContext = nodeContext;
            // Starts as an empty string, and Error_P reads it through UpdateSettings.
            errorChannel = Channel.Create<string>("");
        }

        public static View_P Create([Pin(Name = "Node Context")] NodeContext nodeContext)
        {
            return new View_P(nodeContext.WithDefinitionId(DocumentId, "OMdTcPFLC4bMWPxcYhc0QJ"));
        }

        public View_P Update(
            [Pin(Name = "Input")] AudioSettings_R input,
            [Pin(Name = "UI State")] IChannel<AudioSettings_R> uiState,
            [Pin(Name = "Output")] out Context output)
        {
            var fontSize = ImGui.GetFontSize();

            // The settings area leaves room for the status bar below it.
            var settingsSize = new Vector2(0f, -(fontSize * StatusBarHeightInFontSizes));

            ImGui.PushStyleVar(ImGuiStyleVar.ItemSpacing, SettingsSpacing * fontSize);
            ImGui.PushStyleVar(ImGuiStyleVar.WindowPadding, ToPixels(SettingsPadding));
            // EndChild runs whether or not BeginChild returns true. PopStyleVar(2) matches the two
            // pushes above it, so the style stack stays balanced.
            if (ImGui.BeginChild("##Settings", settingsSize, ChildFlags, WindowFlags))
            {
                UpdateSettings(input, uiState, fontSize);
            }
            ImGui.EndChild();
            ImGui.PopStyleVar(2);

            var themeContext = nodeContext.CreateSubContext(DocumentId, "AgT12mIJfFfMg8X9lOOhpI");
            // Only the third field from the theme split is used, and it becomes the status bar
            // background.
            _CoreLibBasics_.Control._Operations_.Receive_Local<_VL_Themes_.Graphics.Themes.ColorTheme_R>(themeContext, "", true, out var theme);
            theme.Split(out _, out _, out var statusBarBackground, out _, out _, out _, out _, out _, out _, out _, out _);

            Context statusBarContext = null;
            ImGui.PushStyleVar(ImGuiStyleVar.ItemSpacing, ToPixels(StatusBarSpacing));
            ImGui.PushStyleVar(ImGuiStyleVar.WindowPadding, ToPixels(StatusBarPadding));
            ImGui.PushStyleColor(ImGuiCol.ChildBg, new Vector4(statusBarBackground.R, statusBarBackground.G, statusBarBackground.B, statusBarBackground.A));
            // A zero size fills the space left over, which is the strip reserved by the settings
            // child's negative height.
            if (ImGui.BeginChild("##StatusBar", Vector2.Zero, ChildFlags, WindowFlags))
            {
                statusBar ??= StatusBar_P.Create(nodeContext.CreateSubContext(DocumentId, "BV2oZkcivQ0OqYq3QjYoul"));
                // If this child is not drawn, statusBarContext stays null, and Update returns null
                // as its output.
                statusBar = statusBar.Update(input, WindowFlags, uiState, out statusBarContext);
            }
            ImGui.EndChild();
            ImGui.PopStyleColor();
            ImGui.PopStyleVar(2);

            // Only executes on changing states/errors
            input.Error_(out var errorMessage);
            // Compares the new message with the previous frame's, so the channel is set only on a
            // change or on the first frame.
            var errorChanged = !hasLastError || !string.Equals(errorMessage, lastError);
            hasLastError = true;
            lastError = errorMessage;
            if (errorChanged)
            {
                errorChannel.SetValueAndAuthor(errorMessage, "");
            }

            output = statusBarContext;
            return this;
        }

        private void UpdateSettings(AudioSettings_R input, IChannel<AudioSettings_R> uiState, float fontSize)
        {
            driver ??= Driver_P.Create(nodeContext.CreateSubContext(DocumentId, "V2WOrsx3f6lOrfbZaWAvmb"));
            driver = driver.Update(input, uiState, out _);

            var indentation = fontSize * IndentInFontSizes;
            // The indent is undone at the end of this method, and every control drawn between the
            // two calls is shifted by three font sizes.
            ImGui.Indent(indentation);

            input.IsAsio_(out var isAsio);
            Context devicesContext = null;
            // Only one branch runs each frame. The other settings node, if it was created earlier,
            // is kept but not updated.
            if (isAsio)
            {
                asioSettings ??= AsioSettings_P.Create(nodeContext.CreateSubContext(DocumentId, "OnLtJg0N3okPSbbF1SUmoD"));
                asioSettings = asioSettings.Update(null, input, uiState, out devicesContext);
            }
            else
            {
                wasapiSettings ??= WasapiSettings_P.Create(nodeContext.CreateSubContext(DocumentId, "OwxygsOWXVjQF4KNgQAoNb"));
                // devicesContext is still null at this point, so WASAPI gets null as its first
                // argument, just as ASIO does.
                wasapiSettings = wasapiSettings.Update(devicesContext, input, uiState, out devicesContext);
            }

            error ??= Error_P.Create(nodeContext.CreateSubContext(DocumentId, "AGwAIkcfs7NQDE9jLRWFrs"));
            // Gets the context from whichever settings branch ran, together with the
            // change-filtered error channel.
            error = error.Update(devicesContext, errorChannel, out _);

            ImGui.Unindent(indentation);
        }

        private static Vector2 ToPixels(Vector2 value) => value * 100f;

        /// <summary>
        /// Sub-nodes that were never created are null and are skipped by the conditional calls.
        /// </summary>
        public void Dispose()
        {
            (statusBar as IDisposable)?.Dispose();
            (error as IDisposable)?.Dispose();
            (wasapiSettings as IDisposable)?.Dispose();
            (asioSettings as IDisposable)?.Dispose();
            (driver as IDisposable)?.Dispose();
            (errorChannel as IDisposable)?.Dispose();
        }
    }
}
