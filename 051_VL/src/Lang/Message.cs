/*
 * Represents an immutable message made of a location, a severity and text, with value equality:
 * Equals and == treat two messages as equal when all three parts match, and GetHashCode combines
 * the same parts.
 */
using System;

namespace VL.Lang
{
    public class Message<TLocation> : IEquatable<Message<TLocation>> where TLocation : IEquatable<TLocation>
    {
        public readonly TLocation Location;
        public readonly MessageSeverity Severity;
        public readonly string Text;

        public Message(TLocation location, MessageSeverity severity, string text)
        {
            Location = location;
            Severity = severity;
            Text = text;
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Severity, Text);
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a message of this location type, and null, casts to null and
            // so compares unequal.
            return Equals(obj as Message<TLocation>);
        }

        public bool Equals(Message<TLocation> other)
        {
            if ((object)other == null)
            {
                return false;
            }
            TLocation other_Location = other.Location;
            return other_Location.Equals(this.Location) && other.Severity == this.Severity && other.Text == this.Text;
        }

        public override int GetHashCode()
        {
            TLocation loc = this.Location;
            MessageSeverity sev = this.Severity;
            // Hashes the same three parts that Equals compares, so equal messages always get equal
            // hashes.
            return loc.GetHashCode() ^ sev.GetHashCode() ^ this.Text.GetHashCode();
        }

        public static bool operator ==(Message<TLocation> x, Message<TLocation> y)
        {
            // Two nulls or the same reference are equal, so a null x at the next step means only
            // one side is null.
            if ((object)x == (object)y) { return true; }
            if ((object)x == null) { return false; }
            return x.Equals(y);
        }

        public static bool operator !=(Message<TLocation> x, Message<TLocation> y)
        {
            return !(x == y);
        }
    }
}
