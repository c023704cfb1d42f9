/*
 * Walks a value by reflection and writes it with a BinaryWriter into a memory stream; reading
 * walks the same type the same way, so writer and reader must be given the same T. Write and Read
 * share one order of cases: blittable types, then strings, then arrays and spreads, then objects
 * field by field, with GetFields fixing the field order. Null strings and collections are written
 * as a length of -1, null objects as a false flag byte.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using VL.Core;
using VL.Lib.Collections;

namespace VL.Serialization.Raw
{
    /// <summary>
    /// Writes a value as plain bytes, led by its static type: numbers, enums and structs of such as
    /// their memory, strings as UTF-8 with their length, spreads and arrays as count and items,
    /// other objects (the records of patches) as a null flag and their fields in order. Reading
    /// with the same type gives the value back; input that ends too soon throws.
    /// </summary>
    public static class RawSerialization
    {
        public static ReadOnlyMemory<byte> Serialize<T>(T value)
        {
            var stream = new MemoryStream();
            // leaveOpen keeps the stream usable after the writer is disposed, which flushes it;
            // the buffer and Length are read afterwards.
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, leaveOpen: true))
                Write(writer, typeof(T), value);
            // The buffer may be longer than the data; only the written length is exposed, with no
            // copy.
            return new ReadOnlyMemory<byte>(stream.GetBuffer(), 0, (int)stream.Length);
        }

        public static T Deserialize<T>(ReadOnlyMemory<byte> input)
        {
            // Reads straight from the array behind the memory when there is one; otherwise the
            // bytes are copied.
            var bytes = MemoryMarshal.TryGetArray(input, out var segment) && segment.Array != null ? segment : new ArraySegment<byte>(input.ToArray());
            using (var reader = new BinaryReader(new MemoryStream(bytes.Array, bytes.Offset, bytes.Count, writable: false), Encoding.UTF8))
                return (T)Read(reader, typeof(T));
        }

        /// <summary>
        /// A type counts when it is primitive or an enum, or a value type whose fields all count in
        /// turn; a struct of two floats counts and is written as its 8 bytes of memory, one holding
        /// a string does not.
        /// </summary>
        static bool IsBlittable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum)
                return true;
            if (!type.IsValueType || type.IsGenericTypeDefinition)
                return false;
            return GetFields(type).All(f => IsBlittable(f.FieldType));
        }

        static IEnumerable<FieldInfo> GetFields(Type type)
        {
            // The fields of the type and its bases, bases first; the runtime part of a patched
            // object (its context and identity) is not data.
            var chain = new Stack<Type>();
            // Stops below object, ValueType and PatchedObject, so their fields are never written;
            // the stack puts the base type first.
            for (var t = type; t != null && t != typeof(object) && t != typeof(PatchedObject) && t != typeof(ValueType); t = t.BaseType)
                chain.Push(t);
            // Within one type fields are ordered by metadata token, which keeps writing and
            // reading in the same order.
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).OrderBy(f => f.MetadataToken))
                    if (!f.IsNotSerialized)
                        yield return f;
        }

        /// <summary>
        /// Only arrays and Spread&lt;T&gt; are treated as sequences; other collections fall through
        /// to the field-by-field case.
        /// </summary>
        static Type GetItemType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Spread<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        static void Write(BinaryWriter writer, Type type, object value)
        {
            if (IsBlittable(type))
            {
                // An enum is written as its underlying type: an enum over byte takes 1 byte, one
                // over int takes 4.
                var size = Marshal.SizeOf(type.IsEnum ? Enum.GetUnderlyingType(type) : type);
                var buffer = new byte[size];
                var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                try
                {
                    Marshal.StructureToPtr(type.IsEnum ? Convert.ChangeType(value, Enum.GetUnderlyingType(type)) : value, handle.AddrOfPinnedObject(), false);
                }
                finally
                {
                    handle.Free();
                }
                writer.Write(buffer);
                return;
            }
            if (type == typeof(string))
            {
                var s = (string)value;
                if (s is null)
                {
                    writer.Write(-1);
                    return;
                }
                var bytes = Encoding.UTF8.GetBytes(s);
                // The length counts UTF-8 bytes, not characters: "ab" becomes a 4-byte 2 followed
                // by 2 bytes.
                writer.Write(bytes.Length);
                writer.Write(bytes);
                return;
            }
            var itemType = GetItemType(type);
            if (itemType != null)
            {
                var items = value as IEnumerable;
                var list = items?.Cast<object>().ToList();
                // Items are written with the item type, so a Spread<int> of 1 and 2 takes 12
                // bytes: count 2, then 4 bytes each.
                writer.Write(list?.Count ?? -1);
                if (list != null)
                    foreach (var item in list)
                        Write(writer, itemType, item);
                return;
            }
            if (!type.IsValueType)
            {
                writer.Write(value != null);
                if (value is null)
                    return;
                // From here the fields are taken from the runtime type of the value.
                type = value.GetType();
            }
            foreach (var field in GetFields(type))
                Write(writer, field.FieldType, field.GetValue(value));
        }

        static object Read(BinaryReader reader, Type type)
        {
            if (IsBlittable(type))
            {
                var rawType = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                var buffer = reader.ReadBytes(Marshal.SizeOf(rawType));
                // ReadBytes returns fewer bytes at the end of the input instead of throwing, hence
                // the length check.
                if (buffer.Length < Marshal.SizeOf(rawType))
                    throw new EndOfStreamException($"The input ends before the {type.Name} it holds.");
                var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                try
                {
                    var raw = Marshal.PtrToStructure(handle.AddrOfPinnedObject(), rawType);
                    return type.IsEnum ? Enum.ToObject(type, raw) : raw;
                }
                finally
                {
                    handle.Free();
                }
            }
            if (type == typeof(string))
            {
                var length = reader.ReadInt32();
                if (length < 0)
                    return null;
                var bytes = reader.ReadBytes(length);
                if (bytes.Length < length)
                    throw new EndOfStreamException("The input ends before the string it holds.");
                return Encoding.UTF8.GetString(bytes);
            }
            var itemType = GetItemType(type);
            if (itemType != null)
            {
                var count = reader.ReadInt32();
                if (count < 0)
                    return null;
                var array = Array.CreateInstance(itemType, count);
                for (int i = 0; i < count; i++)
                    array.SetValue(Read(reader, itemType), i);
                if (type.IsArray)
                    return array;
                // Finds the Spread.Create overload taking an array and closes it over the item
                // type to turn the filled array into a spread.
                var create = typeof(Spread).GetMethods().First(m => m.Name == nameof(Spread.Create) && m.GetParameters()[0].ParameterType.IsArray);
                return create.MakeGenericMethod(itemType).Invoke(null, new object[] { array });
            }
            if (!type.IsValueType && !reader.ReadBoolean())
                return null;
            // Reference types are made without running a constructor, so their fields hold only
            // what is read below or default values.
            var value = type.IsValueType ? Activator.CreateInstance(type) : FormatterServices.GetUninitializedObject(type);
            foreach (var field in GetFields(type))
                field.SetValue(value, Read(reader, field.FieldType));
            return value;
        }
    }
}
