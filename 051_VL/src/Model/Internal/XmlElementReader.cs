/*
 * Reads serialized model objects from an XML tree by keeping one current node, the pivot, which is
 * either an element or an attribute. The scalar reads convert that pivot to the requested type and
 * fall back to a default when the node is absent. ReadProperty and ReadRange find child elements
 * or attributes, resolve the concrete type through GetRuntimeType, and then move the pivot with a
 * Frame. The chosen reader function therefore works on the child, and the pivot is restored when
 * it returns. Child elements in the property namespace carry named properties, while other child
 * elements are range items named after their type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using VL.Model.Serialization;
using NuGet.Versioning;
using VL.Model.Internal;
using VL.Core.Utils;
#nullable enable
#pragma warning disable VSTHRD200 // Use "Async" suffix for async methods

namespace VL.Model.Internal
{
    class XmlElementReader : ObjectReader
    {
        /// <summary>
        /// The current pivot; every Read method looks only at this node, and Frame swaps it in and
        /// out.
        /// </summary>
        private XObject obj;
        private static readonly char[] commaArray = new[] { ',' };

        /// <summary>
        /// Maps serialized type names to replacement types, and GetRuntimeType consults it before
        /// any reflection lookup.
        /// </summary>
        public IReadOnlyDictionary<string, Type> TypeMap { get; }

        public XmlElementReader(IObjectIdGenerator<uint> idGenerator, XObject obj, IReadOnlyDictionary<string, Type> typeMap, NuGetVersion documentVersion, string documentPath) : base(idGenerator, ElementBinder.Default, documentVersion, documentPath)
        {
            this.obj = obj;
            this.TypeMap = typeMap;
        }

        private XAttribute? Attribute => obj as XAttribute;

        private XElement? Element => obj as XElement;

        public static string? VersionPostFix { get; private set; }

        public override bool ReadBool(bool defaultValue = false)
        {
            // The attribute is tried first, then the element's text. A missing node yields
            // defaultValue, while text that does not parse throws a FormatException from the XML
            // conversion.
            return (bool?)Attribute ?? (bool?)this.Element ?? defaultValue;
        }

        public override int ReadInt32(int defaultValue = 0)
        {
            return (int?)Attribute ?? (int?)this.Element ?? defaultValue;
        }

        public override uint ReadUInt32(uint defaultValue = 0)
        {
            return (uint?)Attribute ?? (uint?)this.Element ?? defaultValue;
        }

        public override long ReadInt64(long defaultValue = 0)
        {
            return (long?)Attribute ?? (long?)this.Element ?? defaultValue;
        }

        public override ulong ReadUInt64(ulong defaultValue = 0)
        {
            return (ulong?)Attribute ?? (ulong?)this.Element ?? defaultValue;
        }

        public override float ReadSingle(float defaultValue = 0)
        {
            return (float?)Attribute ?? (float?)this.Element ?? defaultValue;
        }

        public override double ReadDouble(double defaultValue = 0)
        {
            return (double?)Attribute ?? (double?)this.Element ?? defaultValue;
        }

        public override string? ReadString(string? defaultValue = null)
        {
            // An empty attribute gives an empty string, not null, so it is decoded rather than
            // replaced by defaultValue.
            string? value = (string?)Attribute ?? (string?)this.Element;
            if (value != null)
                return XMLCantHave0x00.getback0x00(VL.Core.Serialization.Decode(value));
            else
                return defaultValue;
        }

        public override XElement? ReadElement(XElement? defaultValue = null)
        {
            return this.Element ?? defaultValue;
        }

        private Frame WithNewPivot(XObject pivot)
        {
            return new Frame(this, pivot);
        }

        public override T ReadProperty<T>(string propertyName, Func<Type, Func<ObjectReader, object>?>? readerFactory, T defaultValue = default, string? defaultTypeName = null)
        {
            // A property is looked up first as a child element in the property namespace, so the
            // pivot must be an element here.
            var propertyElement = this.Element!.Element(SerializationNames.PropertyNamespace + propertyName);
            if (propertyElement != null)
            {
                // Check if a type is defined that is an BaseType
                var typeElement = propertyElement.Attribute(SerializationNames.TypeAttributeName);
                var assemblyElement = propertyElement.Attribute(SerializationNames.AssemblyAttributeName);
                // The type attribute overrides defaultTypeName; if T is sealed, both are ignored
                // and T itself is used.
                var runtimeType = GetRuntimeType(typeof(T), typeName: typeElement?.Value ?? defaultTypeName, TypeMap, assemblyName: assemblyElement?.Value);

                try
                {
                    // A reader supplied by readerFactory wins, and a null factory or a null result
                    // falls back to GetReader.
                    var reader = (readerFactory?.Invoke(runtimeType)) ?? GetReader(runtimeType);

                    // switch object-pivot to child element
                    using (WithNewPivot(propertyElement))
                        return (T)reader(this);
                }
                catch (Exception e)
                {
                    // Annotates the exception with the property name and the element's XML text,
                    // then rethrows it with its original stack trace.
                    e.Data["Property"] = propertyName;
                    e.Data["JSon"] = propertyElement.ToString();
                    throw;
                }
            }
            else
            {
                // Without a property element, a plain attribute of the same name is read as T,
                // with no type resolution.
                var childAttribute = this.Element.Attribute(propertyName);
                if (childAttribute != null)
                {
                    var reader = readerFactory?.Invoke(typeof(T)) ?? GetReader(typeof(T));

                    // switch object-pivot to attribute
                    using (WithNewPivot(childAttribute))
                        return (T)reader(this);
                }
                else
                {
                    return defaultValue;
                }
            }
        }

        public override ImmutableArray<T> ReadRange<T>(Func<Type, Func<ObjectReader, object>?>? readerFactory)
        {
            var builder = Pooled.GetArrayBuilder<T>();
            if (this.Element != null)
            {
                foreach (var element in this.Element.Elements())
                {
                    // Ignore the property elements of the parent element
                    if (element.Name.Namespace != SerializationNames.PropertyNamespace)
                    {
                        // Each item's element name is its type name, resolved through TypeMap or
                        // relative to T's namespace.
                        var runtimeType = GetRuntimeType(typeof(T), element.Name.LocalName, TypeMap);

                        var reader = (readerFactory?.Invoke(runtimeType)) ?? GetReader(runtimeType);

                        using (WithNewPivot(element))
                            builder.Add((T)reader(this));
                    }
                }
            }
            else if (Attribute != null)
            {
                // An attribute pivot holds a comma-separated list, so "1,,2" yields the items "1"
                // and "2" because empty entries are dropped.
                var reader = (readerFactory?.Invoke(typeof(T))) ?? GetReader(typeof(T));

                // In case our value is empty, we will loop none time
                foreach (var subvalue in Attribute.Value.Split(commaArray, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each piece is wrapped in a temporary attribute so the scalar readers see it
                    // as the pivot.
                    var subAttribute = new XAttribute("temp", subvalue);
                    using (WithNewPivot(subAttribute))
                        builder.Add((T)reader(this));
                }
            }
            // When the pivot is null, neither branch runs and an empty array is returned.
            return builder.ToImmutableAndFree();
        }

        public override IEnumerable<string> GetPropertyNames()
        {
            // Only property-namespace children are listed, and the range items read by ReadRange
            // are excluded.
            if (this.Element != null)
                return this.Element
                    .Elements()
                    .Where(e => e.Name.Namespace == SerializationNames.PropertyNamespace)
                    .Select(e => e.Name.LocalName);
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Installs a new pivot on construction and puts the previous one back on Dispose, so
        /// nested reads unwind in order. The using blocks restore the pivot even when a reader
        /// throws.
        /// </summary>
        readonly struct Frame : IDisposable
        {
            private readonly XmlElementReader _reader;
            private readonly XObject? _previous;

            public Frame(XmlElementReader reader, XObject newObj)
            {
                _reader = reader;
                _previous = Interlocked.Exchange(ref reader.obj, newObj);
            }

            public void Dispose()
            {
                _reader.obj = _previous!;
            }
        }

        /// <summary>
        /// Resolves the concrete type in order: TypeMap, then the named assembly, else T's own
        /// assembly with T's namespace prefixed. For example, with T in namespace VL.Model and
        /// typeName "Foo", it looks up "VL.Model.Foo".
        /// </summary>
        public static Type GetRuntimeType(Type type, string? typeName, IReadOnlyDictionary<string, Type>? typeMap, string? assemblyName = null)
        {
            // A sealed type can't be an abstract one. So we can ignore the typeName which might not contain a namespace.
            // And if a type was already resolved we won't resolve it again.
            if (type.IsSealed)
                return type;

            // With no typeName, the declared type is returned unchanged.
            if (typeName != null)
            {
                // First check the type replacement map
                if (typeMap?.ValueOrDefault(typeName) is { } replacementType)
                    return replacementType;

                var assembly = type.Assembly;
                if (assemblyName != null)
                {
                    // VL.UI.Forms needs to migrate from VL.Forms as GIT doesn't understand class renames
                    if (assemblyName == "VL.Forms")
                    {
                        assemblyName = "VL.UI.Forms";
                    }
                    // With an assembly name, typeName is used as given, so it must already include
                    // its namespace.
                    assembly = System.Reflection.Assembly.Load(assemblyName);
                    type = assembly.GetType(typeName);
                }
                else
                {
                    type = assembly.GetType(type.Namespace + "." + typeName);
                }
            }

            return type;
        }

    }
}
