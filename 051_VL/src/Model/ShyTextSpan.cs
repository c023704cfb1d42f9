/*
 * Text span that only carries a settable string.
 */
namespace VL.Model
{
    public class ShyTextSpan : ITextSpan
    {
        public ShyTextSpan(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }
}
