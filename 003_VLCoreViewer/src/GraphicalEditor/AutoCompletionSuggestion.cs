namespace VL.Core.Viewer.GraphicalEditor
{
    /// <summary>
    /// Represents a single autocompletion suggestion
    /// </summary>
    public class AutoCompletionSuggestion
    {
        /// <summary>
        /// The text to display in the completion list
        /// </summary>
        public string DisplayText { get; set; }

        /// <summary>
        /// The text to insert when this suggestion is accepted
        /// </summary>
        public string InsertText { get; set; }

        /// <summary>
        /// Cursor position relative to the start of the inserted text (0-based offset)
        /// If null, cursor goes to the end of the inserted text
        /// </summary>
        public int? CursorOffset { get; set; }

        /// <summary>
        /// Optional range of text to replace. If null, uses the default query-based replacement.
        /// This allows providers to specify exactly what text to replace.
        /// </summary>
        public Range? InsertRange { get; set; }

        /// <summary>
        /// Creates a simple suggestion where displayed text equals inserted text
        /// </summary>
        /// <param name="text">The text to display and insert</param>
        /// <param name="insertRange">Optional range to specify what to replace</param>
        public AutoCompletionSuggestion(string text, Range? insertRange = null)
        {
            // This throws before any property is set, so a null text never yields a half-built
            // suggestion. The same string serves as both display and insert text.
            DisplayText = text ?? throw new ArgumentNullException(nameof(text));
            InsertText = text;
            // Null puts the cursor after the inserted text, so for insert text "abc"
            // GetCursorPosition returns 3.
            CursorOffset = null;
            InsertRange = insertRange;
        }

        /// <summary>
        /// Creates a suggestion with separate display and insert text
        /// </summary>
        /// <param name="displayText">Text to show in the completion list</param>
        /// <param name="insertText">Text to insert when suggestion is accepted</param>
        /// <param name="cursorOffset">Optional cursor position relative to start of inserted text</param>
        /// <param name="insertRange">Optional range to specify what to replace</param>
        public AutoCompletionSuggestion(string displayText, string insertText, int? cursorOffset = null, Range? insertRange = null)
        {
            DisplayText = displayText ?? throw new ArgumentNullException(nameof(displayText));
            // Both texts are required here. The fallback to DisplayText in GetInsertText applies
            // only if InsertText is later set to null through its public setter.
            InsertText = insertText ?? throw new ArgumentNullException(nameof(insertText));
            // An offset of 0 places the cursor before the inserted text. The value is stored as
            // given.
            CursorOffset = cursorOffset;
            InsertRange = insertRange;
        }

        /// <summary>
        /// Gets the effective insert text (InsertText if set, otherwise DisplayText)
        /// </summary>
        public string GetInsertText() => InsertText ?? DisplayText;

        /// <summary>
        /// Gets the cursor position offset relative to the start of the inserted text
        /// </summary>
        public int GetCursorPosition() => CursorOffset ?? GetInsertText().Length;
    }
}
