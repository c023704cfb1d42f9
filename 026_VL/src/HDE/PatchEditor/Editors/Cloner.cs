/*
 * NoCloner hands values back unchanged. CollectionCloner copies a collection element by element
 * through the cloner registered for the element type, or returns the same collection when neither
 * the elements nor their cloner need copying. Subclasses decide how the copied elements become a
 * concrete collection.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Core;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Pass-through cloner that reports that it does no cloning.
    /// </summary>
    class NoCloner : IValueCloner
    {
        public static IValueCloner Instance = new NoCloner();
        public bool IsActuallyCloning => false;
        public object Clone(object value, NodeContext nodeContext) => value;
    }
    /// <summary>
    /// Base for cloners of collections whose elements are handled by the element type's own cloner.
    /// </summary>
    abstract class CollectionCloner<TCollection, TElement> : IValueCloner where TCollection : System.Collections.Generic.IEnumerable<TElement>
    {
        private IValueCloner innerCloner;
        private bool isActuallyCloning;
        public CollectionCloner(bool cloneableElements)
        {
            innerCloner = EditorFactory.GetCloner(typeof(TElement));
            // Cloning is on when the caller says the elements are cloneable or when the element
            // cloner itself clones; otherwise Clone returns the input instance.
            isActuallyCloning = cloneableElements || innerCloner.IsActuallyCloning;
        }
        public bool IsActuallyCloning => isActuallyCloning;
        public virtual object Clone(object value, NodeContext nodeContext)
        {
            if (isActuallyCloning)
            {
                // Select is lazy, so the element cloner only runs when ToCollection enumerates the
                // sequence.
                var newList = ((TCollection)value).Select(x => (TElement)innerCloner.Clone(x, nodeContext));
                return ToCollection(newList);
            }
            return value;
        }
        public abstract TCollection ToCollection(IEnumerable<TElement> values);
    }
}
