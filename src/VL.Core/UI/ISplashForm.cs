namespace VL.Core
{
    /// <summary>
    /// A splash window that reports the progress of a long start.
    /// </summary>
    public interface ISplashForm
    {
        void Show();
        void SetActionText(string text);
        void SetPercentageText(string text);
        void SetHeaderText(string text);
        void BringToFront();
    }
}
