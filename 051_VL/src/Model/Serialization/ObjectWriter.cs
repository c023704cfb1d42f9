/*
 * Turns values into structured output whose concrete format is supplied by subclasses, which
 * implement the typed Write overloads and the range, object, property and flat primitives. The
 * shared helpers here route an arbitrary value to the matching overload by its runtime type. They
 * also skip properties equal to their defaults and wrap primitive property values in a flat write.
 * Objects the writer cannot handle itself are looked up through the binder, and the id generator
 * and document path are exposed for callbacks that need them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Collections;
using VL.Model.Internal;

namespace VL.Model.Serialization
{
    public abstract class ObjectWriter : IDisposable
    {
        protected readonly SerializedIdGenerator idGenerator;
        protected readonly Binder binder;

        public abstract bool Indent { get; set; }

        public ObjectWriter(SerializedIdGenerator idGenerator, Binder binder, bool isLocal, string documentPath)
        {
            this.idGenerator = idGenerator;
            this.binder = binder;
            IsLocal = isLocal;
            DocumentPath = (VL.Lib.IO.Path)documentPath;
        }

        public virtual void Dispose()
        {
        }

        public SerializedIdGenerator IdGenerator => idGenerator;

        public bool IsLocal { get; }

        public VL.Lib.IO.Path DocumentPath { get; }

        /// <summary>
        /// The directory that holds the document, or null when the writer has no document path.
        /// </summary>
        public VL.Lib.IO.Path DocumentBasePath => DocumentPath != null ? new VL.Lib.IO.Path(DocumentPath.DirectoryName) : null;

        public abstract void Write(bool value);
        public abstract void Write(int value);
        public abstract void Write(uint value);
        public abstract void Write(long value);
        public abstract void Write(ulong value);
        public abstract void Write(float value);
        public abstract void Write(double value);
        public abstract void Write(string value);
        public abstract void Write(XElement element);
        /// <summary>
        /// Dispatches on the runtime type: null writes nothing, enums become a member name, and
        /// primitive type codes go to the matching typed overload. Any other object is tried as
        /// IObjectWriteable, then as XElement, then through a binder writer, and a trace warning is
        /// issued when none of them applies.
        /// </summary>
        public void Write(object value)
        {
            if (value is null)
                return;

            var type = value.GetType();
            // Enums are handled before the switch because Type.GetTypeCode reports an enum's
            // underlying integer type, which would write the number instead of a name; a value
            // matching no declared field falls back to ToString.
            if (type.IsEnum)
            {
                // The first declared name of the value: Mono names an aliased value by a later alias (InputPinFlag for InputPin).
                Write(type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).FirstOrDefault(f => Equals(f.GetValue(null), value))?.Name ?? value.ToString());
                return;
            }

            // Type codes without a case, such as Byte, Int16, Char, Decimal or DateTime, reach the
            // default branch and are skipped with a warning.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Object:
                    if (value is IObjectWriteable objectWriteable)
                    {
                        // The object is named after its runtime type's short name, and the
                        // callback lets the object write its own contents into the writer it
                        // receives.
                        WriteObject(value.GetType().Name, value, (w, v) =>
                        {
                            ((IObjectWriteable)v).WriteTo(w);
                        });
                    }
                    else if (value is XElement element)
                    {
                        Write(element);
                    }
                    else if (binder.GetWriter(value) is Action<ObjectWriter, object> writer)
                    {
                        writer(this, value);
                    }
                    else
                    {
                        System.Diagnostics.Trace.TraceWarning($"Failed to write {value}.");
                    }
                    break;
                case TypeCode.Boolean:
                    Write(Convert.ToBoolean(value));
                    break;
                case TypeCode.Int32:
                    Write(Convert.ToInt32(value));
                    break;
                case TypeCode.UInt32:
                    Write(Convert.ToUInt32(value));
                    break;
                case TypeCode.Int64:
                    Write(Convert.ToInt64(value));
                    break;
                case TypeCode.UInt64:
                    Write(Convert.ToUInt64(value));
                    break;
                case TypeCode.Single:
                    Write(Convert.ToSingle(value));
                    break;
                case TypeCode.Double:
                    Write(Convert.ToDouble(value));
                    break;
                case TypeCode.String:
                    Write(Convert.ToString(value));
                    break;
                default:
                    System.Diagnostics.Trace.TraceWarning($"Failed to write {value}.");
                    break;
            }
        }

        /// <summary>
        /// Writes nothing when value equals defaultValue under the default comparer unless force is
        /// set, so ("Count", 0) with default 0 is skipped while 3 is written. Object-coded types
        /// become a property directly, while strings and primitives are wrapped in a flat write
        /// first.
        /// </summary>
        public void WriteProperty<T>(string propertyName, T value, T defaultValue = default, Type defaultType = null, bool force = false)
        {
            if (force || !EqualityComparer<T>.Default.Equals(value, defaultValue))
            {
                if (Type.GetTypeCode(typeof(T)) == TypeCode.Object)
                {
                    WriteProperty(propertyName, value, (w, v) =>
                    {
                        // T is unconstrained, so this call binds to Write(object) and the value is
                        // dispatched by its runtime type.
                        w.Write(v);
                    },
                    defaultType);
                }
                else
                {
                    WriteFlat(value, (w, v) =>
                    {
                        WriteProperty(propertyName, v, (ww, vv) =>
                        {
                            ww.Write(vv);
                        },
                        defaultType);
                    });
                }
            }
        }

        /// <summary>
        /// Built once and reused for every null serialized value.
        /// </summary>
        static readonly XElement NullElement = new XElement(VL.AppServices.Serialization.SerializationServiceImpl.NullName, new XAttribute(VL.AppServices.Serialization.SerializationServiceImpl.IsNullAttributeName, true));
        /// <summary>
        /// A null CompileTimeValue writes nothing, and a null serialized value writes the shared
        /// null element. A string is written as a string property and anything else as an XElement
        /// property, both forced past the default check.
        /// </summary>
        public void WriteSerializedContent(string name, CompileTimeValue compileTimeValue)
        {
            if (compileTimeValue is null)
                return;

            if (compileTimeValue.SerializedValue is not object k)
            {
                WriteProperty(name, NullElement);
                return;
            }

            if (k is string s)
            {
                WriteProperty(name, s, null, null, true);
            }
            else
            {
                // A serialized value that is neither a string nor an XElement is passed on here as
                // null.
                WriteProperty(name, k as XElement, null, null, true);
            }
        }

        public void WritePropertyFlat<T>(string propertyName, T value, T defaultValue = default)
        {
            if (!EqualityComparer<T>.Default.Equals(value, defaultValue))
            {
                WriteFlat(value, (ow, v) => 
                {
                    WriteProperty(propertyName, v, defaultValue);
                });
            }
        }

        public void WriteAsRange<T>(params T[] values)
        {
            WriteRange(values);
        }

        /// <summary>
        /// Each item goes through Write(object), so a sequence of mixed runtime types is dispatched
        /// item by item.
        /// </summary>
        public void WriteRange<T>(IEnumerable<T> values)
        {
            WriteRange(values, (w, v) =>
            {
                w.Write(v);
            });
        }

        public void WriteRangeFlat<T>(IEnumerable<T> values)
        {
            WriteFlat(values, (w, v) =>
            {
                w.WriteRange(v);
            });
        }

        public virtual void WritePropertyRange<TEnumerable, TItem>(string propertyName, TEnumerable values)
            where TEnumerable : IEnumerable<TItem>
        {
            // A null sequence and an empty sequence both write no property at all.
            if (values != null && values.Any())
            {
                WriteProperty(propertyName, values, (w, v) =>
                {
                    w.WriteRange(values);
                },
                null);
            }
        }

        /// <summary>
        /// The forms callers use without type arguments (the item type comes from the sequence).
        /// </summary>
        public void WritePropertyRange<TItem>(string propertyName, IEnumerable<TItem> values) => WritePropertyRange<IEnumerable<TItem>, TItem>(propertyName, values);

        public void WritePropertyRangeFlat<TItem>(string propertyName, IEnumerable<TItem> values) => WritePropertyRangeFlat<IEnumerable<TItem>, TItem>(propertyName, values);

        /// <summary>
        /// Works like WritePropertyRange, but the property write is wrapped in a flat write; null
        /// or empty sequences are skipped the same way.
        /// </summary>
        public virtual void WritePropertyRangeFlat<TEnumerable, TItem>(string propertyName, TEnumerable values)
            where TEnumerable : IEnumerable<TItem>
        {
            if (values != null && values.Any())
            {
                WriteFlat(values, (w, v) =>
                {
                    WriteProperty(propertyName, values, (ww, vv) =>
                    {
                        w.WriteRange(values);
                    },
                    null);
                });
            }
        }

        public abstract void WriteRange<T>(IEnumerable<T> values, Action<ObjectWriter, T> write);

        public abstract void WriteObject<T>(string objectName, T value, Action<ObjectWriter, T> write);

        public abstract void WriteProperty<T>(string propertyName, T value, Action<ObjectWriter, T> write, Type defaultType);

        public abstract void WriteFlat<T>(T value, Action<ObjectWriter, T> write);

        public abstract void PrependComment(string comment);
    }
}
