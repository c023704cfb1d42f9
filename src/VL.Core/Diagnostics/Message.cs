namespace VL.Core.Diagnostics
{
    /// <summary>
    /// A message a node description reports (shown on the node in the patch).
    /// </summary>
    public sealed class Message
    {
        public Message(MessageType type, string text)
        {
            Type = type;
            Text = text;
        }

        public MessageType Type { get; }

        public string Text { get; }

        public override string ToString() => $"{Type}: {Text}";
    }
}
