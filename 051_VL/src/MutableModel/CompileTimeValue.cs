/*
 * Mutable model element holding a compile-time value's type annotation and its serialized form.
 * The constructor requires an annotation and a value that is a string or an XElement.
 */
using System;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using VL.Model;

namespace VL.MutableModel
{
    public class CompileTimeValue : Element, ICompileTimeValue
    {
        public CompileTimeValue(TypeReference typeAnnotation, object serializedValue)
            : base(ElementKind.None, null)
        {
            if (typeAnnotation == null)
                throw new ArgumentNullException(nameof(typeAnnotation));
            // Any other value type, such as an int, throws ArgumentException.
            if (!(serializedValue is string) && !(serializedValue is XElement))
                throw new ArgumentException("Must be a string or XElement.", nameof(serializedValue));

            TypeAnnotation = typeAnnotation;
            SerializedValue = serializedValue;
        }

        public object SerializedValue { get; set; }
        public TypeReference TypeAnnotation { get; set; }
    }
}
