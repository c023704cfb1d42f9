namespace VL.Core.Viewer.GraphicalEditor
{
    /// <summary>
    /// Result container for autocompletion providers, allowing for more control over the completion experience
    /// </summary>
    public class AutoCompletionResult
    {
        /// <summary>
        /// The list of completion suggestions to display
        /// </summary>
        public IReadOnlyList<AutoCompletionSuggestion> Suggestions { get; set; }

        /// <summary>
        /// Creates a simple result from a list of strings, where display text equals inserted text
        /// </summary>
        /// <param name="suggestions">List of suggestion strings</param>
        /// <param name="position">Position where autocompletion should be displayed</param>
        /// <returns>AutoCompletionResult with suggestions created from strings</returns>
        public static AutoCompletionResult FromStrings(IEnumerable<string> suggestions, AutoCompletionPosition position = AutoCompletionPosition.AnchorPosition)
        {
            // A null sequence yields null Suggestions, not an empty list, and a null element
            // throws ArgumentNullException. ToList enumerates the input once, here, so later
            // changes to the source are not reflected.
            return new AutoCompletionResult
            {
                Suggestions = suggestions?.Select(s => new AutoCompletionSuggestion(s)).ToList(),
                Position = position
            };
        }

        /// <summary>
        /// Position where autocompletion window should be displayed (default: AnchorPosition)
        /// </summary>
        public AutoCompletionPosition Position { get; set; } = AutoCompletionPosition.AnchorPosition;
    }
}
