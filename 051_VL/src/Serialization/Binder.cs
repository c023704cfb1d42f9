/*
 * Binder maps types to reader and writer delegates for the serializer: its constructor seeds
 * entries for Uri, Optional<bool>, bool?, string-keyed immutable dictionaries, type references and
 * Path, while GetReader handles enums, XElement and primitive type codes directly. For any other
 * type it builds a reader from a constructor taking an ObjectReader and caches it in the map.
 * ObjectIdGenerator translates ids read from a document into generated ids, handing out a fresh id
 * whenever a unique id is requested for one already claimed. ObjectReader is the abstract reading
 * surface whose typed helpers resolve readers through its binder.
 */
using ImmutableObjectGraph;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using VL.Core;
using VL.Model;

namespace VL.Serialization
{
    // Maps reader and writer to types
    public abstract class Binder
    {
        /// <summary>
        /// Both maps are immutable and are replaced rather than mutated; GetReader swaps in a new
        /// reader map through ImmutableInterlocked.GetOrAdd when it caches an entry.
        /// </summary>
        protected ImmutableDictionary<Type, Func<ObjectReader, object>> readerMap;
        protected ImmutableDictionary<Type, Action<ObjectWriter, object>> writerMap;

        public Binder()
        {
            var builderR = ImmutableDictionary.CreateBuilder<Type, Func<ObjectReader, object>>();
            var builderW = ImmutableDictionary.CreateBuilder<Type, Action<ObjectWriter, object>>();

            builderR.Add(typeof(Uri), reader => new Uri(reader.ReadString()));
            // Writing OriginalString keeps the text exactly as given, which the reader feeds back
            // to the Uri constructor.
            builderW.Add(typeof(Uri), (writer, instance) => writer.Write(((Uri)instance).OriginalString));

            // Optionals
            builderR.Add(typeof(Optional<bool>), reader => Optional.For(reader.ReadBool()));
            builderW.Add(typeof(Optional<bool>), (writer, instance) => writer.Write(((Optional<bool>)instance).Value));

            // Well nullable types also
            builderR.Add(typeof(bool?), reader => (bool?)reader.ReadBool());
            builderW.Add(typeof(bool?), (writer, instance) => writer.Write(((bool?)instance).Value));

            // Immutable dictionaries
            builderR.Add(typeof(ImmutableDictionary<string, object>), (reader) =>
                ImmutableDictionary.CreateRange(
                    from name in reader.GetPropertyNames()
                    select new System.Collections.Generic.KeyValuePair<string, object>(name, reader.ReadProperty<object>(name))));
           // Entries are written inside a "Map" object in key order, so equal dictionaries
           // serialize identically whatever their insertion order.
           builderW.Add(typeof(ImmutableDictionary<string, object>),(writer, instance) => 
                writer.WriteObject("Map", instance, (w, v) => 
                {
                    foreach (var keyValuePair in from k in (ImmutableDictionary<string, object>)v orderby k.Key select k)
                    {
                        writer.WriteProperty(keyValuePair.Key, keyValuePair.Value);
                    }
                }));

            // ITypeReferences 
            builderR.Add(typeof(ITypeSymbolReference), reader => new TypeReference(reader));

            // Path (serialized as string)
            builderR.Add(typeof(VL.Lib.IO.Path), reader => (VL.Lib.IO.Path)reader.ReadString());
            builderW.Add(typeof(VL.Lib.IO.Path), (writer, instance) => writer.Write(instance as VL.Lib.IO.Path));

            this.readerMap = builderR.ToImmutable();
            this.writerMap = builderW.ToImmutable();
        }

        /// <summary>
        /// Returns the matching reader for this type (if any).
        /// </summary>
        public Func<ObjectReader, object> GetReader(Type type)
        {
            // Enums are tested before the TypeCode switch because Type.GetTypeCode reports an
            // enum's underlying integer code, which would pick a numeric reader; here the stored
            // name is parsed instead.
            if (type.IsEnum)
                return reader => Enum.Parse(type, reader.ReadString());

            if (type == typeof(XElement))
                return reader => reader.ReadElement();

            // Fast path for primitive types
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return reader => reader.ReadBool();
                case TypeCode.Int32:
                    return reader => reader.ReadInt32();
                case TypeCode.Single:
                    return reader => reader.ReadSingle();
                case TypeCode.Double:
                    return reader => reader.ReadDouble();
                case TypeCode.String:
                    return reader => reader.ReadString();
                case TypeCode.UInt32:
                    return reader => reader.ReadUInt32();
                case TypeCode.Int64:
                    return reader => reader.ReadInt64();
                case TypeCode.UInt64:
                    return reader => reader.ReadUInt64();
                default:
                    // A missing reader is built by FetchReader and stored, and a null result is
                    // stored as well, so a type without a reader warns once and later lookups
                    // return null from the cache.
                    return ImmutableInterlocked.GetOrAdd(ref this.readerMap, type, FetchReader);
            }
        }

        Func<ObjectReader, object> FetchReader(Type type)
        {
            // Special case for nullables
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // The element reader comes through GetReader, so nullable primitives reuse the
                // fast paths; for int? a read value of 5 becomes a boxed 5, while a null element
                // yields an empty nullable.
                var elementReader = GetReader(type.GenericTypeArguments[0]);
                var nullableType = typeof(Nullable<>).MakeGenericType(type.GenericTypeArguments[0]);
                return reader =>
                {
                    var value = elementReader(reader);
                    return value != null ? Activator.CreateInstance(nullableType, value) : Activator.CreateInstance(nullableType);
                };
            }

            // Accepts a public or non-public instance constructor whose only parameter is an
            // ObjectReader.
            var constructor = type.GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new Type[] { typeof(ObjectReader) }, null);
            if (constructor != null)
            {
                var param = Expression.Parameter(typeof(ObjectReader));
                // Compiles a lambda equivalent to r => (object)new T(r), built once per type
                // thanks to the cache in GetReader, so later reads avoid reflective constructor
                // calls.
                return Expression.Lambda<Func<ObjectReader, object>>(Expression.TypeAs(Expression.New(constructor, param), typeof(object)), param).Compile();
            }

            Trace.TraceWarning($"No reader found for {type}.");
            return null;
        }

        /// <summary>
        /// Returns the matching writer for this instance (if any).
        /// </summary>
        public Action<ObjectWriter, object> GetWriter(object instance)
        {
            if (instance == null)
                return null;

            // IObjectWriteable instances take precedence over the map and are written as an object
            // named after their runtime type's short name.
            if (instance is IObjectWriteable)
                return WriteObjectWriteable;

            var type = instance.GetType();
            // The lookup uses the exact runtime type, so base types and interfaces are not
            // consulted; on a miss a warning is traced and null is returned.
            if (!writerMap.TryGetValue(type, out var writer))
            {
                Trace.TraceWarning($"No writer found for {type}.");
            }

            return writer;
        }

        static void WriteObjectWriteable(ObjectWriter writer, object instance)
            => writer.WriteObject(instance.GetType().Name, instance, (w, v) => ((IObjectWriteable)v).WriteTo(w));

        public void AddReader<T>(Func<ObjectReader, T> reader)
            where T : class
        {
            // The class constraint lets Func<ObjectReader, T> convert covariantly to
            // Func<ObjectReader, object>.
            AddReader(typeof(T), reader);
        }

        public void AddReader(Type type, Func<ObjectReader, object> reader)
        {
            // ImmutableDictionary.Add throws if the type already has a different reader, including
            // one cached earlier by GetReader.
            this.readerMap = this.readerMap.Add(type, reader);
        }

        public void AddWriter(Type type, Action<ObjectWriter, object> writer)
        {
            this.writerMap = this.writerMap.Add(type, writer);
        }
    }

    /// <summary>
    /// Translates ids of type From into ids of type To, remembering each translation so repeated
    /// ids map to the same result unless uniqueness is demanded.
    /// </summary>
    public abstract class ObjectIdGenerator<From, To>
    {
        protected abstract To InvalidId { get; }

        protected readonly Dictionary<From, To> idMap;
        /// <summary>
        /// Records ids that have already been claimed by a call asking for a unique result.
        /// </summary>
        readonly HashSet<From> seenIds = new HashSet<From>();

        public ObjectIdGenerator(Dictionary<From, To> idMap)
        {
            // A supplied dictionary is used directly, so its existing mappings are reused and new
            // ones are added to it.
            this.idMap = idMap ?? new Dictionary<From, To>();
        }

        protected abstract To GenerateId(From fromId);

        protected abstract bool IsValid(From id);

        /// <summary>
        /// Traced for id 7: GetId(7, true) generates g1, stores 7 to g1 and marks 7 as seen;
        /// GetId(7, false) returns g1; a second GetId(7, true) finds 7 already seen and returns a
        /// new g2 without changing the stored g1. Invalid ids always yield InvalidId.
        /// </summary>
        public To GetId(From id, bool mustBeUnique)
        {
            if (IsValid(id))
            {
                To result;
                if (!idMap.TryGetValue(id, out result))
                {
                    // Unseen id
                    if (mustBeUnique)
                        seenIds.Add(id);
                    result = GenerateId(id);
                    idMap.Add(id, result);
                }
                else if (mustBeUnique && !seenIds.Add(id))
                {
                    // Already seen id - generate new one
                    result = GenerateId(id);
                }
                return result;
            }
            else
                return InvalidId;
        }
    }

    public static class IdHelpers
    {
        /// <summary>
        /// These are settable static fields, and IsValid compares against whatever they hold at
        /// call time.
        /// </summary>
        public static uint InvalidID;
        public static string InvalidSerializedId;

        public static bool IsValid(uint id) => id != InvalidID;
        public static bool IsValid(string id) => id != InvalidSerializedId;

        /// <summary>
        /// Forwards to the generator and discards the invalid serialized id it reports.
        /// </summary>
        public static To GetId<To>(this IObjectIdGenerator<To> generator, ObjectReader reader, string propertyName, bool mustBeUnique) => 
            generator.GetId(reader, propertyName, mustBeUnique, out var invalidSerializedId);
    }

    public abstract class ObjectReader
    {
        readonly IObjectIdGenerator<uint> idGenerator;
        readonly Binder binder;

        public abstract bool ReadBool(bool defaultValue = false);
        public abstract int ReadInt32(int defaultValue = 0);
        public abstract uint ReadUInt32(uint defaultValue = 0);
        public abstract long ReadInt64(long defaultValue = 0);
        public abstract ulong ReadUInt64(ulong defaultValue = 0);
        public abstract float ReadSingle(float defaultValue = 0);
        public abstract double ReadDouble(double defaultValue = 0);
        public abstract string ReadString(string defaultValue = null);
        public abstract XElement ReadElement(XElement defaultValue = null);

        public abstract T ReadProperty<T>(string propertyName, Func<Type, Func<ObjectReader, object>> readerFactory, T defaultValue, string defaultTypeName);
        public abstract IEnumerable<T> ReadRange<T>(Func<Type, Func<ObjectReader, object>> readerFactory);

        public abstract IEnumerable<string> GetPropertyNames();

        public ObjectReader(IObjectIdGenerator<uint> idGenerator, Binder binder, NuGet.Versioning.NuGetVersion documentVersion, string documentPath, UniqueId id)
        {
            this.idGenerator = idGenerator;
            this.binder = binder;
            this.DocumentVersion = documentVersion;
            this.DocumentPath = (VL.Lib.IO.Path)documentPath;
            this.DocumentId = id;
        }

        public IObjectIdGenerator<uint> IdGenerator => idGenerator;
        public Binder Binder => binder;
        public NuGet.Versioning.NuGetVersion DocumentVersion { get; }
        public UniqueId DocumentId { get; internal set; }
        public VL.Lib.IO.Path DocumentPath { get; }
        /// <summary>
        /// The base path is the directory containing the document, or null when the reader has no
        /// document path.
        /// </summary>
        public VL.Lib.IO.Path DocumentBasePath => DocumentPath != null ? new VL.Lib.IO.Path(DocumentPath.DirectoryName) : null;

        public object ReadProperty(string propertyName, Type type, object defaultValue = default, string defaultTypeName = null)
            => ReadProperty(propertyName, GetReader, defaultValue, defaultTypeName);

        public T ReadProperty<T>(string propertyName, T defaultValue = default(T), string defaultTypeName = null)
            => ReadProperty<T>(propertyName, GetReader, defaultValue, defaultTypeName);

        /// <summary>
        /// Reads a range of unnamed, typed objects.
        /// </summary>
        public IEnumerable<T> ReadRange<T>()
            => ReadRange<T>(GetReader);

        /// <summary>
        /// Reads a range of typed objects stored under a certain name.
        /// </summary>
        public IEnumerable<T> ReadPropertyRange<T>(string propertyName)
            => ReadProperty(propertyName, s => r => r.ReadRange<T>(), Enumerable.Empty<T>(), null);

        /// <summary>
        /// Every typed read on this reader resolves its reader delegate through the binder.
        /// </summary>
        public Func<ObjectReader, object> GetReader(Type type) => binder.GetReader(type);

        public CompileTimeValue ReadSerializedContent(string name)
        {
            // XML content is tried first and copied into a new XElement, so the returned value is
            // detached from the document tree.
            var xml = ReadProperty<XElement>(name, null);
            if (xml != null)
                return new CompileTimeValue(new XElement(xml), this.DocumentId);

            // Falls back to plain text, and returns null when the property holds neither form.
            var text = ReadProperty<string>(name, null);
            if (text != null)
                return new CompileTimeValue(text, this.DocumentId);

            return null;
        }
    }
}
