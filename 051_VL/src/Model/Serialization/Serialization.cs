/*
 * Maps types to delegates that read or write values, so that objects can be serialized through the
 * abstract ObjectReader and ObjectWriter. Binder keeps readers in a concurrent cache that it fills
 * on demand, building them for enums, XElement, primitive type codes, Nullable types and types
 * with a constructor taking an ObjectReader. Writers come from an immutable map keyed by exact
 * runtime type, except that IObjectWriteable instances write themselves. ObjectReader carries the
 * Binder, an id generator and the document's version and path, so readers built by the Binder can
 * read nested values and resolve ids. ObjectIdGenerator maps ids read from a document to generated
 * ids and detects ids that should be unique but repeat.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ImmutableObjectGraph;
using NuGet.Versioning;
using VL.AppServices;
using VL.AppServices.Serialization;
using VL.Core;
using VL.Core.Diagnostics;
using Path = VL.Lib.IO.Path;

namespace VL.Model.Serialization
{
    using ImmutableObjectGraph;
    /// <summary>
    /// Holds the type-to-delegate tables and exposes lookup and registration for both directions.
    /// </summary>
    public abstract class Binder
    {
        /// <summary>
        /// Keyed by the exact runtime type; AddWriter swaps in a new immutable instance instead of
        /// changing this one.
        /// </summary>
        protected ImmutableDictionary<Type, Action<ObjectWriter, object>> writerMap;
        /// <summary>
        /// Readers can be added both up front and lazily by GetReader, which caches every result it
        /// computes, null included.
        /// </summary>
        protected readonly ConcurrentDictionary<Type, Func<ObjectReader, object>> readerMap = new ConcurrentDictionary<Type, Func<ObjectReader, object>>();

        public Binder()
        {
            // A few custom serialization methods for string based classes
            var wmb = ImmutableDictionary.CreateBuilder<Type, Action<ObjectWriter, object>>();
            // Uri is written as OriginalString, so the text as first given round-trips rather than
            // a normalized form.
            readerMap.TryAdd(typeof(Uri), r => new Uri(r.ReadString()));
            wmb.Add(typeof(Uri), (w, v) => w.Write(((Uri)v).OriginalString));

            readerMap.TryAdd(typeof(Optional<bool>), r => Optional.For(r.ReadBool()));
            wmb.Add(typeof(Optional<bool>), (w, v) => w.Write(((Optional<bool>)v).Value));

            readerMap.TryAdd(typeof(bool?), r => r.ReadBool());
            wmb.Add(typeof(bool?), (w, v) => w.Write(((bool?)v).Value));

            // Each property name of the current object becomes a key, and its value is read as
            // object.
            readerMap.TryAdd(typeof(ImmutableDictionary<string, object>), r => r.GetPropertyNames().Select(p => new KeyValuePair<string, object>(p, r.ReadProperty<object>(p))).ToImmutableDictionary());
            wmb.Add(typeof(ImmutableDictionary<string, object>), (w, v) =>
            {
                // Entries are written under a "Map" element in key order, so output is stable
                // whatever the dictionary's hash order is.
                w.WriteObject<object>("Map", v, (ww, vv) =>
                {
                    foreach (var item in ((ImmutableDictionary<string, object>)vv).OrderBy(k => k.Key))
                    {
                        w.WriteProperty<object>(item.Key, item.Value);
                    }
                });
            });

            // Only a reader is registered for this interface; reading it builds a TypeReference
            // from the reader.
            readerMap.TryAdd(typeof(ITypeSymbolReference), r => new TypeReference(r));

            readerMap.TryAdd(typeof(Path), r => (Path)r.ReadString());
            wmb.Add(typeof(Path), (w, v) => w.Write((string)(v as Path)));

            writerMap = wmb.ToImmutable();
        }

        /// <summary>
        /// Checking with TryGetValue first skips GetOrAdd, which would need a new delegate for the
        /// FetchReader method group on each call. A type with no reader caches null, so its warning
        /// is traced once and later calls just return null.
        /// </summary>
        public Func<ObjectReader, object> GetReader(Type type)
        {
            if (readerMap.TryGetValue(type, out var value))
                return value;

            return readerMap.GetOrAdd(type, FetchReader);
        }

        /// <summary>
        /// Builds a reader for a type not yet in the cache; GetOrAdd may call this more than once
        /// for the same type under concurrency, with one result kept.
        /// </summary>
        private Func<ObjectReader, object> FetchReader(Type type)
        {
            // Enums are handled before the TypeCode switch because Type.GetTypeCode returns the
            // enum's underlying integer code; here they are parsed from their name text.
            if (type.IsEnum)
                return r => Enum.Parse(type, r.ReadString());

            if (type == typeof(XElement))
                return r => r.ReadElement();

            // Only these type codes have primitive readers; others such as Byte, Int16, Decimal or
            // DateTime fall through to the default branch.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return r => r.ReadBool();
                case TypeCode.Int32:
                    return r => r.ReadInt32();
                case TypeCode.UInt32:
                    return r => r.ReadUInt32();
                case TypeCode.Int64:
                    return r => r.ReadInt64();
                case TypeCode.UInt64:
                    return r => r.ReadUInt64();
                case TypeCode.Single:
                    return r => r.ReadSingle();
                case TypeCode.Double:
                    return r => r.ReadDouble();
                case TypeCode.String:
                    return r => r.ReadString();
                default:
                    // Nullable types report TypeCode.Object, so they land here; the element reader
                    // is resolved through GetReader and is therefore cached too.
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        var elementReader = GetReader(type.GenericTypeArguments[0]);
                        var nullableType = typeof(Nullable<>).MakeGenericType(type.GenericTypeArguments[0]);
                        return r =>
                        {
                            var value = elementReader(r);
                            // A null element value yields the parameterless Nullable instance;
                            // otherwise the value is passed to the Nullable constructor.
                            if (value is null)
                                return Activator.CreateInstance(nullableType);
                            return Activator.CreateInstance(nullableType, value);
                        };
                    }

                    // Try to find a ctor that takes an ObjectReader
                    var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(ObjectReader) }, null);
                    // Non-public constructors qualify as well, so a type can keep its reader
                    // constructor private.
                    if (ctor != null)
                    {
                        // The constructor call is compiled once into a delegate, so each read is a
                        // plain call instead of reflection; TypeAs converts the new instance to
                        // object, boxing value types.
                        var p = System.Linq.Expressions.Expression.Parameter(typeof(ObjectReader));
                        return System.Linq.Expressions.Expression
                            .Lambda<Func<ObjectReader, object>>(
                                System.Linq.Expressions.Expression.TypeAs(System.Linq.Expressions.Expression.New(ctor, p), typeof(object)),
                                p)
                            .Compile();
                    }

                    // The null returned here is cached by GetReader, so later AddReader calls for
                    // this type have no effect.
                    Trace.TraceWarning($"No reader found for {type}.");
                    return null;
            }
        }

        /// <summary>
        /// Returns null for a null instance or for a type with no registered writer;
        /// IObjectWriteable takes precedence over any map entry.
        /// </summary>
        public Action<ObjectWriter, object> GetWriter(object instance)
        {
            if (instance is null)
                return null;

            if (instance is IObjectWriteable)
                return WriteObjectWriteable;

            var type = instance.GetType();
            // Lookup uses the exact runtime type, so a subclass of a registered type is not found.
            if (!writerMap.TryGetValue(type, out var value))
                Trace.TraceWarning($"No writer found for {type}.");

            return value;
        }

        /// <summary>
        /// The element is named by Type.Name, which has no namespace and carries the arity suffix
        /// for generic types, such as "List`1".
        /// </summary>
        static void WriteObjectWriteable(ObjectWriter writer, object instance)
        {
            writer.WriteObject<object>(instance.GetType().Name, instance, (w, v) =>
            {
                ((IObjectWriteable)v).WriteTo(w);
            });
        }

        public void AddReader<T>(Func<ObjectReader, T> reader)
            where T : class
            => AddReader(typeof(T), r => reader(r));

        /// <summary>
        /// TryAdd keeps an existing entry, so this cannot replace a built-in reader or one
        /// GetReader has already cached.
        /// </summary>
        public void AddReader(Type type, Func<ObjectReader, object> reader)
            => readerMap.TryAdd(type, reader);

        /// <summary>
        /// ImmutableDictionary.Add throws if the type already maps to a different writer.
        /// </summary>
        public void AddWriter(Type type, Action<ObjectWriter, object> writer)
            => writerMap = writerMap.Add(type, writer);
    }

    /// <summary>
    /// Translates ids of type From into ids of type To, generating each new id once and reusing it
    /// for later requests of the same id.
    /// </summary>
    public abstract class ObjectIdGenerator<From, To>
    {
        /// <summary>
        /// A dictionary passed in is used directly, so mappings created here accumulate in the
        /// caller's instance.
        /// </summary>
        protected readonly Dictionary<From, To> idMap;
        /// <summary>
        /// Holds only the ids that were requested with mustBeUnique.
        /// </summary>
        private readonly HashSet<From> seenIds = new HashSet<From>();

        protected abstract To InvalidId { get; }

        protected abstract To GenerateId(From fromId);

        protected abstract bool IsValid(From id);

        public ObjectIdGenerator(Dictionary<From, To> idMap)
        {
            this.idMap = idMap ?? new Dictionary<From, To>();
        }

        /// <summary>
        /// Invalid ids return InvalidId and are not recorded. For example, GetId(5, true) generates
        /// A and stores 5→A; GetId(5, false) returns A; a second GetId(5, true) finds 5 already
        /// seen, asserts and returns a freshly generated B, while the map still holds 5→A.
        /// </summary>
        public To GetId(From id, bool mustBeUnique)
        {
            if (!IsValid(id))
                return InvalidId;

            if (!idMap.TryGetValue(id, out var value))
            {
                if (mustBeUnique)
                    seenIds.Add(id);

                value = GenerateId(id);
                idMap.Add(id, value);
            }
            else if (mustBeUnique && !seenIds.Add(id))
            {
                Debug.Assert(false, "Id is not unique");
                value = GenerateId(id);
            }
            return value;
        }
    }

    /// <summary>
    /// Validity here is simply inequality to the two static fields, which callers can set.
    /// </summary>
    public static class IdHelpers
    {
        public static uint InvalidID;
        public static string InvalidSerializedId;

        public static bool IsValid(uint id) => id != InvalidID;
        public static bool IsValid(string id) => id != InvalidSerializedId;

        /// <summary>
        /// Discards the out value of the underlying GetId overload and returns only the id.
        /// </summary>
        public static To GetId<To>(this IObjectIdGenerator<To> generator, ObjectReader reader, string propertyName, bool mustBeUnique)
        {
            return generator.GetId(reader, propertyName, mustBeUnique, out _);
        }
    }

    /// <summary>
    /// Abstract reading side of serialization; concrete readers supply primitive, element, property
    /// and range reading.
    /// </summary>
    public abstract class ObjectReader
    {
        private readonly IObjectIdGenerator<uint> idGenerator;
        private readonly Binder binder;

        public abstract bool ReadBool(bool defaultValue = false);
        public abstract int ReadInt32(int defaultValue = 0);
        public abstract uint ReadUInt32(uint defaultValue = 0);
        public abstract long ReadInt64(long defaultValue = 0);
        public abstract ulong ReadUInt64(ulong defaultValue = 0);
        public abstract float ReadSingle(float defaultValue = 0);
        public abstract double ReadDouble(double defaultValue = 0);
        public abstract string ReadString(string defaultValue = null);
        public abstract XElement ReadElement(XElement defaultValue = null);
        /// <summary>
        /// readerFactory supplies the reader for a given type; the convenience overloads below pass
        /// null for it.
        /// </summary>
        public abstract T ReadProperty<T>(string propertyName, Func<Type, Func<ObjectReader, object>> readerFactory, T defaultValue, string defaultTypeName);
        public abstract ImmutableArray<T> ReadRange<T>(Func<Type, Func<ObjectReader, object>> readerFactory);
        public abstract IEnumerable<string> GetPropertyNames();

        public T ReadProperty<T>(string propertyName, T defaultValue = default, string defaultTypeName = null) =>
            ReadProperty<T>(propertyName, null, defaultValue, defaultTypeName);

        public ImmutableArray<T> ReadRange<T>() => ReadRange<T>(null);

        /// <summary>
        /// The factory ignores the type it is given and always reads a range of T. A missing
        /// property yields ImmutableArray&lt;T&gt;.Empty rather than a default, uninitialized
        /// array.
        /// </summary>
        public ImmutableArray<T> ReadPropertyRange<T>(string propertyName)
        {
            return ReadProperty<ImmutableArray<T>>(propertyName, s => r => r.ReadRange<T>(), ImmutableArray<T>.Empty, null);
        }

        public ObjectReader(IObjectIdGenerator<uint> idGenerator, Binder binder, NuGetVersion documentVersion, string documentPath)
        {
            this.idGenerator = idGenerator;
            this.binder = binder;
            this.DocumentVersion = documentVersion;
            this.DocumentPath = (Path)documentPath;
        }

        public IObjectIdGenerator<uint> IdGenerator => idGenerator;

        public Binder Binder => binder;

        public NuGetVersion DocumentVersion { get; }

        public Path DocumentPath { get; }

        /// <summary>
        /// The directory of DocumentPath, or null when the reader has no document path.
        /// </summary>
        public Path DocumentBasePath
        {
            get
            {
                if (DocumentPath != null)
                    return new Path(DocumentPath.DirectoryName);
                return null;
            }
        }

        public Func<ObjectReader, object> GetReader(Type type) => binder.GetReader(type);

        /// <summary>
        /// Tries the property as an XML element first, then as text, and returns null only when
        /// neither is present.
        /// </summary>
        public CompileTimeValue ReadSerializedContent(string name)
        {
            bool IsNull(XElement element) => element.Attribute(SerializationServiceImpl.IsNullAttributeName) != null;

            var xml = ReadProperty<XElement>(name);
            // An element marked with the is-null attribute gives a CompileTimeValue holding null,
            // which differs from the null return for a missing property; other elements are
            // deep-copied so the value is detached from the reader's tree.
            if (xml != null)
                return new CompileTimeValue(IsNull(xml) ? null : new XElement(xml));
            var text = ReadProperty<string>(name);
            if (text != null)
                return new CompileTimeValue(text);
            return null;
        }
    }
}
