using System.Xml.Linq;

namespace VL.AppServices.Serialization
{
    /// <summary>
    /// XML names of serialized values in documents: properties live in the "property" namespace
    /// (prefix p, e.g. p:Type="Int32"), reflected type names in the "reflection" namespace (prefix r),
    /// as the documents and drag-drop templates of the editor write them.
    /// </summary>
    public static class SerializationServiceImpl
    {
        public static readonly XNamespace PropertyNamespace = "property";

        public static readonly XNamespace ReflectionNamespace = "reflection";

        public static readonly XName TypeAttributeName = PropertyNamespace + "Type";

        /// <summary>
        /// The element a null value is written as, marked by the IsNull attribute.
        /// </summary>
        public static readonly XName NullName = PropertyNamespace + "Null";

        public static readonly XName IsNullAttributeName = PropertyNamespace + "IsNull";
    }
}
