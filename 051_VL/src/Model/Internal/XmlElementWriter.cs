/*
 * Builds an XElement tree for one element in memory and saves it to the given XmlWriter on
 * Dispose. The field obj works as a cursor on the element or attribute that is receiving values.
 * WriteObject and WriteProperty move it to a new child, run the callback, and then restore it, so
 * their calls must nest. In flat mode, set by WriteFlat, properties become attributes whose values
 * are joined with commas. Otherwise each property becomes a child element in the property
 * namespace, with type attributes when the runtime type differs from the declared one.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using VL.AppServices.Serialization;
using VL.Model.Serialization;
using VL.Core;

namespace VL.Model.Internal
{
    class XmlElementWriter : ObjectWriter
    {
        readonly XmlWriter writer;
        XObject obj;
        bool flatMode;
        Type propertyType;

        /// <summary>
        /// The root element is named after the element's runtime type and declares the p and r
        /// namespace prefixes. Ids go through a SerializedIdGenerator built from the element and
        /// the optional idMap.
        /// </summary>
        public XmlElementWriter(XmlWriter writer, Element element, bool isLocal, string documentPath, Dictionary<uint, string> idMap = null) : base(new SerializedIdGenerator(element, idMap), ElementBinder.Default, isLocal, documentPath)
        {
            this.writer = writer;
            obj = new XElement(element.GetType().Name,
                new XAttribute(XNamespace.Xmlns + "p", SerializationNames.PropertyNamespace),
                new XAttribute(XNamespace.Xmlns + "r", SerializationServiceImpl.ReflectionNamespace));
        }

        public override void Dispose()
        {
            // The tree is written to the XmlWriter only at this point. obj must be back on the
            // root element, because Element is null while obj is an attribute.
            Element.Save(writer);
            base.Dispose();
        }

        XAttribute Attribute => obj as XAttribute;
        XElement Element => obj as XElement;

        public override bool Indent
        {
            get => writer?.Settings.Indent ?? false;
            set => writer.Settings.Indent = value;
        }

        void WriteCore(object value)
        {
            if (this.Attribute != null)
            {
                // An empty attribute takes the first value as it is. Each later value is appended
                // after a comma in invariant format, so 1 followed by 2.5 gives "1,2.5".
                if (string.IsNullOrEmpty(Attribute.Value))
                {
                    Attribute.SetValue(value);
                }
                else
                {
                    Attribute.SetValue(FormattableString.Invariant($"{Attribute.Value},{value}"));
                }
            }
            else if (this.Element != null)
            {
                if (string.IsNullOrEmpty(Element.Value))
                {
                    Element.SetValue(value);
                }
                else
                {
                    // An element can hold only one text value, so ranges must go through flat mode
                    // and end up in an attribute.
                    throw new NotSupportedException("Use WriteRangeFlat.");
                }
            }
        }

        public override void Write(ulong value) => WriteCore(value);
        public override void Write(bool value) => WriteCore(value);
        public override void Write(double value) => WriteCore(value);
        public override void Write(float value) => WriteCore(value);
        public override void Write(int value) => WriteCore(value);
        /// <summary>
        /// The value is written as a signed int, so values above int.MaxValue come out negative;
        /// for example, 4294967295 is written as -1.
        /// </summary>
        public override void Write(uint value) => WriteCore((int)value);
        public override void Write(long value) => WriteCore(value);
        /// <summary>
        /// Each \0 is escaped first, and then the string goes through VL.Core.Serialization.Encode.
        /// </summary>
        public override void Write(string value) => WriteCore(VL.Core.Serialization.Encode(XMLCantHave0x00.no0x00(value))); // \0 is not allowed in XML
        
        public override void Write(XElement element)
        {
            // Inside an element, the attributes and child nodes of the given XElement are merged
            // in and its own name is dropped. Inside an attribute, its XML text becomes the value.
            if (this.Element != null)
            {
                foreach (var a in element.Attributes())
                    this.Element.Add(a);
                foreach (var nodes in element.Nodes())
                    this.Element.Add(nodes);
            }
            else
            {
                Attribute.SetValue(element.ToString());
            }
        }

        public override void WriteFlat<T>(T value, Action<ObjectWriter, T> write)
        {
            // The previous mode is restored afterwards, so nested WriteFlat calls return to the
            // outer mode.
            var flatModeOld = flatMode;
            flatMode = true;
            write(this, value);
            flatMode = flatModeOld;
        }

        public override void WriteObject<T>(string objectName, T value, Action<ObjectWriter, T> write)
        {
            var type = value.GetType();
            // No wrapper element is created in flat mode or when the value's type equals the type
            // of the property being written. In those cases the content goes directly into the
            // current node.
            if (flatMode || type == propertyType)
            {
                write(this, value);
            }
            else
            {
                var old = Element;
                obj = new XElement(objectName);
                old.Add(Element);
                write(this, value);
                obj = old;
            }
        }

        public override void WriteProperty<T>(string propertyName, T value, Action<ObjectWriter, T> write, Type defaultType)
        {
            var old = Element;
            var typeOld = propertyType;
            // The declared type T is used when value is null.
            propertyType = value?.GetType() ?? typeof(T);
            if (flatMode)
            {
                obj = new XAttribute(propertyName, string.Empty);
                old.Add(Attribute);
                write(this, value);
                if (Attribute.Value == null)
                    Attribute.Remove();
            }
            else
            {
                obj = new XElement(SerializationNames.PropertyNamespace + propertyName);
                var type = propertyType;
                // Type attributes are added only when the runtime type differs from both T and
                // defaultType. A type from a different assembly than T's gets its assembly name
                // and full name; a type from T's assembly gets only its short name. For example,
                // with T object and an int value, both types share an assembly, so the result is
                // Type="Int32".
                if (typeof(T) != type && type != defaultType)
                {
                    if (type.Assembly != typeof(T).Assembly)
                    {
                        Element.Add(new XAttribute(SerializationNames.AssemblyAttributeName, type.Assembly.GetName().Name));
                        Element.Add(new XAttribute(SerializationNames.TypeAttributeName, type.FullName));
                    }
                    else
                    {
                        Element.Add(new XAttribute(SerializationNames.TypeAttributeName, type.Name));
                    }
                }
                old.Add(Element);
                write(this, value);
            }
            // Restoring obj and propertyType lets the next sibling property attach to the same
            // parent.
            obj = old;
            propertyType = typeOld;
        }

        public override void WriteRange<T>(IEnumerable<T> values, Action<ObjectWriter, T> write)
        {
            foreach (var v in values)
                write(this, v);
        }

        public override void PrependComment(string comment)
        {
            // Nothing happens for the root. Otherwise the comment is placed just before the
            // current node, and the cast requires obj to be an element.
            if (obj.Parent != null)
                ((XElement)obj).AddBeforeSelf(new XComment(comment));
        }
    }
}
