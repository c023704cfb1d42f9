using System.Xml.Linq;
using VL.AppServices.Serialization;

namespace VL.Model.Internal
{
    // .vl's serialization was inspired by WPF's XAML. In order to prevent conflicts without the need 
    // of checking the content of the attribute we use the following namespace for all elements we write
    static class SerializationNames
    {
        /// <summary>
        /// Shared with the serialization service so written property elements and the reader agree
        /// on the namespace.
        /// </summary>
        public static readonly XNamespace PropertyNamespace = SerializationServiceImpl.PropertyNamespace;

        /// <summary>
        /// Written only when a property's runtime type comes from another assembly than its
        /// declared type.
        /// </summary>
        public static readonly XName AssemblyAttributeName = PropertyNamespace + "Assembly";
        public static readonly XName TypeAttributeName = PropertyNamespace + "Type";
    }
}
