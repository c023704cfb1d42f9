/*
 * Holds one substitution pair, a reference to be replaced and its replacement, and compares pairs
 * by the identity of both members.
 */
namespace VL.Lang.Symbols
{
    public class Mapping<T> where T : class
    {
        public T SubstFrom;
        public T SubstTo;
        #region ctor
        public Mapping(T substFrom, T substTo)
        {
            this.SubstFrom = substFrom;
            this.SubstTo = substTo;
        }
        #endregion
        
        public override string ToString()
        {
            return string.Format("{0} will be replaced by {1}", this.SubstFrom, this.SubstTo);
        }
        
        public override bool Equals(object obj)
        {
            // Two mappings are equal only when both hold the very same SubstFrom and SubstTo
            // instances; the object casts skip any == overload on T.
            Mapping<T> cast = obj as Mapping<T>;
            return ((cast != null) 
                        && (((object)(this.SubstFrom) == (object)cast.SubstFrom) 
                        && ((object)(this.SubstTo) == (object)cast.SubstTo)));
        }
        
        public override int GetHashCode()
        {
            // Both members must be non-null here. Swapped pairs give negated hashes, e.g. 5 - 3 =
            // 2 versus 3 - 5 = -2.
            return (this.SubstFrom.GetHashCode() - this.SubstTo.GetHashCode());
        }
    }
}
