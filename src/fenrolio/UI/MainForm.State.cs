namespace VL.UI.Forms
{
    partial class MainForm
    {
        /// <summary>
        /// What the compilation indicator in the title bar shows.
        /// </summary>
        public enum State
        {
            InSync,
            PreparingCompilation,
            IsDoingPlatformCompilation,
        }
    }
}
