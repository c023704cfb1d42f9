/*
 * Text span holding a mutable string, with implicit conversions both ways so strings and spans
 * convert into each other.
 */
namespace VL.Model
{
    public class DefaultTextSpan : ITextSpan
    {
        public DefaultTextSpan(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public static implicit operator string(DefaultTextSpan value) => value.Text;
        public static implicit operator DefaultTextSpan(string value) => new DefaultTextSpan(value);
    }
}
