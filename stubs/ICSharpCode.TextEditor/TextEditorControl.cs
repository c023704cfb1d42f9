// Stand-in for ICSharpCode.TextEditor's TextEditorControl (package not served): a RichTextBox that shows the text and
// colours the keywords of the highlighting mode set with SetHighlighting (modes come from the .xshd files that
// HighlightingManager's providers found; without one the text stays plain, as in the original).
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
    public class TextEditorControl : UserControl
    {
        readonly RichTextBox box;
        HighlightingMode mode;
        string text = string.Empty;

        public TextEditorControl()
        {
            box = new RichTextBox
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                WordWrap = false,
                DetectUrls = false,
                Font = new Font(FontFamily.GenericMonospace, 10f),
            };
            Controls.Add(box);
            ActiveTextAreaControl = new TextAreaControl(this);
        }

        public override string Text
        {
            get => text;
            set
            {
                text = value ?? string.Empty;
                Highlight();
            }
        }

        public bool IsReadOnly
        {
            get => box.ReadOnly;
            set => box.ReadOnly = value;
        }

        public TextAreaControl ActiveTextAreaControl { get; }

        public void SetHighlighting(string name)
        {
            mode = HighlightingManager.Manager.FindMode(name);
            Highlight();
        }

        // The text goes into the box once, as RTF with the keywords coloured: selecting each keyword would move the caret and
        // scroll the box, and under Mono a scroll can wait for ever for an X event that the other message loop took.
        void Highlight()
        {
            var colors = new List<Color> { ForeColor };
            var colorAt = new int[text.Length];
            if (mode != null)
            {
                foreach (var group in mode.KeywordGroups)
                {
                    colors.Add(group.Color);
                    foreach (Match m in group.Pattern.Matches(text))
                        for (int i = m.Index; i < m.Index + m.Length; i++)
                            colorAt[i] = colors.Count - 1;
                }
            }
            var rtf = new StringBuilder(@"{\rtf1{\colortbl;");
            foreach (var c in colors)
                rtf.Append($@"\red{c.R}\green{c.G}\blue{c.B};");
            rtf.Append('}');
            for (int i = 0; i < text.Length; i++)
            {
                if (i == 0 || colorAt[i] != colorAt[i - 1])
                    rtf.Append($@"\cf{colorAt[i] + 1} ");
                var ch = text[i];
                rtf.Append(ch == '\n' ? @"\par " : ch == '\\' || ch == '{' || ch == '}' ? "\\" + ch : ch > 127 ? $@"\u{(short)ch}?" : ch.ToString());
            }
            box.Rtf = rtf.Append('}').ToString();
        }

        internal void Repaint() => box.Invalidate();
    }

    public class TextAreaControl
    {
        internal TextAreaControl(TextEditorControl owner) => TextArea = new TextArea(owner);

        public TextArea TextArea { get; }
    }

    public class TextArea
    {
        readonly TextEditorControl owner;

        internal TextArea(TextEditorControl owner) => this.owner = owner;

        public void Invalidate() => owner.Repaint();
    }
}
