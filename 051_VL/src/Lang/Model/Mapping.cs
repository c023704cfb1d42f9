/*
 * Pairs a value to be substituted with its replacement, with equality and hashing over both.
 */
using System;

namespace VL.Lang.Model
{
    public class Mapping<T>
        where T : class
    {
        public T SubstFrom;
        public T SubstTo;

        public Mapping(T substFrom, T substTo)
        {
            this.SubstFrom = substFrom;
            this.SubstTo = substTo;
        }

        public override string ToString()
        {
            return String.Format("{0} will be replaced by {1}", this.SubstFrom, this.SubstTo);
        }

        public override bool Equals(object obj)
        {
            // T is a reference type, so == compares references, and two mappings are equal only
            // when they hold the same two objects.
            var equalsObj = obj as Mapping<T>;
            return equalsObj != null &&
                this.SubstFrom == equalsObj.SubstFrom &&
                this.SubstTo == equalsObj.SubstTo;
        }

        public override int GetHashCode()
        {
            // Both values must be non-null here. Subtraction keeps the order: hashes 5 and 3 give
            // 2, while the swapped mapping gives -2.
            return this.SubstFrom.GetHashCode() - this.SubstTo.GetHashCode(); // Don't use Xor, different hashcodes yield same result and cause problems in dictionaries
        }
    }
}
