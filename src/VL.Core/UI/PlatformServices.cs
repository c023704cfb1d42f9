namespace VL.Core
{
    /// <summary>
    /// The platform services registered with the current app host (e.g. the editor's
    /// WindowsServices); without a host, services that keep the clipboard within the process.
    /// </summary>
    public static class PlatformServices
    {
        static readonly IPlatformServices s_inProcess = new InProcessPlatformServices();

        public static IPlatformServices Default => AppHost.CurrentOrGlobal?.Services.GetService<IPlatformServices>() ?? s_inProcess;

        sealed class InProcessPlatformServices : IPlatformServices, IClipboard
        {
            string text;

            public IClipboard Clipboard => this;

            public string GetText() => text;

            public void SetText(string text) => this.text = text;
        }
    }
}
