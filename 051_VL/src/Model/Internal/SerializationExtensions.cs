/*
 * Extension methods that read and write element ids through the IdGenerator of the reader or
 * writer, so a property holds the serialized form of an id and not the raw number. Single ids and
 * ranges both pass mustBeUnique as false. Every range writer turns its ids into uint values, maps
 * each one to its serialized string, and passes the result to one private helper that writes the
 * range in flat mode.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Model.Serialization;
using VL.Core;

namespace VL.Model.Internal
{
    static class SerializationExtensions
    {
        public static uint ReadIdProperty(this ObjectReader reader, string propertyName)
        {
            // Uniqueness is not demanded here, so the same stored id may be read more than once.
            return reader.IdGenerator.GetId(reader, propertyName, false);
        }

        public static void WriteIdProperty(this ObjectWriter writer, string propertyName, uint id)
        {
            var idGetter = writer.IdGenerator;
            // The id is first mapped to its serialized form and then written as a flat property.
            writer.WritePropertyFlat(propertyName, idGetter.GetId(id, false));
        }

        /// <summary>
        /// Relies on the reader's IdGenerator offering GetIdRange; the result is a lazy sequence.
        /// </summary>
        public static IEnumerable<uint> ReadIdPropertyRange(this ObjectReader reader, string propertyName)
        {
            return reader.IdGenerator.GetIdRange(reader, propertyName);
        }

        static void WriteIdPropertyRangeInternal<TEnumerable>(this ObjectWriter writer, string propertyName, TEnumerable ids) where TEnumerable : IEnumerable<string>
        {
            // WriteFlat turns on flat mode. With XmlElementWriter this makes the property an
            // attribute, and WriteCore joins successive values with commas, so "a" followed by "b"
            // gives "a,b".
            writer.WriteFlat(ids, (w, v) => w.WritePropertyRange<TEnumerable, string>(propertyName, v));
        }

        public static void WriteIdPropertyRange(this ObjectWriter writer, string propertyName, IEnumerable<uint> ids)
        {
            var idGetter = writer.IdGenerator;
            // Select is lazy, so each id is mapped only when the writer enumerates the sequence.
            var serializedIds = ids.Select(p => idGetter.GetId(p, false));
            WriteIdPropertyRangeInternal(writer, propertyName, serializedIds);
        }

        public static void WriteIdPropertyRange(this ObjectWriter writer, string propertyName, IEnumerable<DataHubId> ids)
        {
            var idGetter = writer.IdGenerator;
            // Each typed id is cast to uint before the lookup, so this overload gives the same
            // serialized strings as the plain uint overload.
            var serializedIds = ids.Select(p => idGetter.GetId((uint)p, false));
            WriteIdPropertyRangeInternal(writer, propertyName, serializedIds);
        }

        public static void WriteIdPropertyRange(this ObjectWriter writer, string propertyName, IEnumerable<PadId> ids)
        {
            var idGetter = writer.IdGenerator;
            var serializedIds = ids.Select(p => idGetter.GetId((uint)p, false));
            WriteIdPropertyRangeInternal(writer, propertyName, serializedIds);
        }

        public static void WriteIdPropertyRange(this ObjectWriter writer, string propertyName, IEnumerable<PinId> ids)
        {
            var idGetter = writer.IdGenerator;
            var serializedIds = ids.Select(p => idGetter.GetId((uint)p, false));
            WriteIdPropertyRangeInternal(writer, propertyName, serializedIds);
        }

        public static void WriteIdPropertyRange(this ObjectWriter writer, string propertyName, IEnumerable<NodeId> ids)
        {
            var idGetter = writer.IdGenerator;
            var serializedIds = ids.Select(p => idGetter.GetId((uint)p, false));
            WriteIdPropertyRangeInternal(writer, propertyName, serializedIds);
        }

        /// <summary>
        /// The same conversion applies here for ElementId.
        /// </summary>
        public static void WriteIdPropertyRange(this ObjectWriter writer, string propertyName, IEnumerable<ElementId> ids)
        {
            var idGetter = writer.IdGenerator;
            var serializedIds = ids.Select(p => idGetter.GetId((uint)p, false));
            WriteIdPropertyRangeInternal(writer, propertyName, serializedIds);
        }
    }
}
