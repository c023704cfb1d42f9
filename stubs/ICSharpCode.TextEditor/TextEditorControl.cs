// Stand-in for ICSharpCode.TextEditor's TextEditorControl (package not served): a RichTextBox that shows the text and
// colours the keywords of the highlighting mode set with SetHighlighting (modes come from the .xshd files that
// HighlightingManager's providers found; without one the text stays plain, as in the original).
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
    public class TextEditorControl : UserControl
    {
        readonly RichTextBox box;
        HighlightingMode mode;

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
            get => box.Text;
            set
            {
                box.Text = value ?? string.Empty;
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

        void Highlight()
        {
            box.SelectAll();
            box.SelectionColor = ForeColor;
            if (mode != null)
            {
                foreach (var group in mode.KeywordGroups)
                    foreach (Match m in group.Pattern.Matches(box.Text))
                    {
                        box.Select(m.Index, m.Length);
                        box.SelectionColor = group.Color;
                    }
            }
            box.Select(0, 0);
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
