using System;
using System.Reactive.Disposables;
using System.Xml.Linq;
using VL.Core.Collections;

namespace VL.Core.Serialization
{
    /// <summary>
    /// Untyped serializer; the target type is passed in at runtime when reading.
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// Serialize value into an XElement.
        /// </summary>
        XElement Serialize(Object value, Serializer serializer);

        /// <summary>
        /// Deserialize an XElement into an object of type type.
        /// </summary>
        Object Deserialize(XElement data, Type type, Serializer serializer);
    }

    /// <summary>
    /// Typed form of ISerializer. Deserialize still takes a Type, so a subtype of T can be
    /// requested.
    /// </summary>
    public interface ISerializer<T>
    {
        /// <summary>
        /// Serialize value into an XElement.
        /// </summary>
        XElement Serialize(T value, Serializer serializer);

        /// <summary>
        /// Deserialize an XElement into an object of type type.
        /// </summary>
        T Deserialize(XElement data, Type type, Serializer serializer);
    }
}
