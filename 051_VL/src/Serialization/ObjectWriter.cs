/*
 * Abstract base for writing model values into a serialized document. Subclasses supply the
 * primitive Write overloads and the structural operations, such as objects, properties, ranges,
 * flat writes and comments. The base class layers typed helpers on top of these. Write(object)
 * dispatches a boxed value by its runtime type, and the property helpers skip any value equal to
 * its default, so only non-default data is emitted. Every nested write callback receives this
 * writer, and with it the shared id generator, binder, local flag and document path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using VL.Lib.IO;
using VL.Model;
using VL.Model.Internal;
using Path = VL.Lib.IO.Path;

namespace VL.Serialization
{
    public abstract class ObjectWriter : IDisposable
    {
        protected readonly SerializedIdGenerator idGenerator;
        protected readonly Binder binder;

        public ObjectWriter(SerializedIdGenerator idGenerator, Binder binder, bool isLocal, string documentPath)
        {
            this.idGenerator = idGenerator;
            this.binder = binder;
            this.IsLocal = isLocal;
            this.DocumentPath = (Path)documentPath;
        }

        public abstract bool Indent { get; set; }

        public abstract void Write(bool value);

        public abstract void Write(int value);

        public abstract void Write(uint value);

        public abstract void Write(long value);

        public abstract void Write(ulong value);

        public abstract void Write(float value);

        public abstract void Write(double value);

        public abstract void Write(string value);

        public abstract void Write(XElement element);

        public abstract void WriteRange<T>(IEnumerable<T> values, Action<ObjectWriter, T> write);

        public abstract void WriteObject<T>(string objectName, T value, Action<ObjectWriter, T> write);

        public abstract void WriteProperty<T>(string propertyName, T value, Action<ObjectWriter, T> write, Type defaultType);

        public abstract void WriteFlat<T>(T value, Action<ObjectWriter, T> write);

        public abstract void PrependComment(string comment);

        /// <summary>
        /// Nothing is released at this level; overrides may add cleanup.
        /// </summary>
        public virtual void Dispose()
        {

        }

        public SerializedIdGenerator IdGenerator { get { return this.idGenerator; } }

        public bool IsLocal { get; }

        public Path DocumentPath { get; }

        /// <summary>
        /// Directory of DocumentPath, for example C:\p for a document at C:\p\a.vl, or null when no
        /// path was given.
        /// </summary>
        public Path DocumentBasePath =>
            this.DocumentPath != null
            ? new Path(this.DocumentPath.DirectoryName)
            : null;

        /// <summary>
        /// Null values are skipped silently, and enums are written as their name string. Listed
        /// type codes go to the matching abstract overload. Any other code, such as Byte, Int16,
        /// Decimal, Char or DateTime, reaches default and only traces a warning.
        /// </summary>
        public void Write(object value)
        {
            if (value == null)
                return;

            var type = value.GetType();

            if (type.IsEnum)
            {
                this.Write(value.ToString());
                return;
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    this.Write(Convert.ToBoolean(value));
                    break;
                case TypeCode.Int32:
                    this.Write(Convert.ToInt32(value));
                    break;
                case TypeCode.UInt32:
                    this.Write(Convert.ToUInt32(value));
                    break;
                case TypeCode.Int64:
                    this.Write(Convert.ToInt64(value));
                    break;
                case TypeCode.UInt64:
                    this.Write(Convert.ToUInt64(value));
                    break;
                case TypeCode.Single:
                    this.Write(Convert.ToSingle(value));
                    break;
                case TypeCode.Double:
                    this.Write(Convert.ToDouble(value));
                    break;
                case TypeCode.String:
                    this.Write(Convert.ToString(value));
                    break;

                // Object values are tried in order. An IObjectWriteable writes itself inside an
                // object named after its runtime type, an XElement goes to its own overload, and
                // otherwise the binder's registered writer is used. If none applies, only a
                // warning is traced.
                case TypeCode.Object:
                    if (value is IObjectWriteable obj)
                    {
                        this.WriteObject(value.GetType().Name, value, (w, v) => ((IObjectWriteable)v).WriteTo(w));
                        return;
                    }
                    if (value is XElement)
                    {
                        this.Write(value as XElement);
                        return;
                    }
                    var writer = this.binder.GetWriter(value);
                    if (writer != null)
                    {
                        writer(this, value);
                        return;
                    }
                    System.Diagnostics.Trace.TraceWarning($"Failed to write {value}.");
                    break;

                case TypeCode.Empty:
                default:
                    System.Diagnostics.Trace.TraceWarning($"Failed to write {value}.");
                    break;
            }
        }

        /// <summary>
        /// The write is skipped when value equals defaultValue under the default comparer, so an
        /// int 0 with default 0 writes nothing. Primitives, strings and enums have non-Object type
        /// codes and go through WriteFlat. Other types become a property whose content is written
        /// by Write(object).
        /// </summary>
        public void WriteProperty<T>(string propertyName, T value, T defaultValue = default, Type defaultType = null)
        {
            if (EqualityComparer<T>.Default.Equals(value, defaultValue))
                return;

            if (Type.GetTypeCode(typeof(T)) != TypeCode.Object)
                this.WriteFlat(value, (w, v) => this.WriteProperty(propertyName, v, (ww, vv) => ww.Write(vv), defaultType));
            else
                this.WriteProperty(propertyName, value, (w, v) => w.Write(v), defaultType);
        }

        /// <summary>
        /// A null value writes nothing. A string value becomes a string property. Anything else is
        /// cast with 'as' to XElement, and a non-XElement result becomes null, which equals the
        /// default and so writes nothing.
        /// </summary>
        public void WriteSerializedContent(String name, CompileTimeValue compileTimeValue)
        {
            if (compileTimeValue is null)
            {
                return;
            }
            var serializedValue = compileTimeValue.SerializedValue;
            if (serializedValue is string)
                this.WriteProperty(name, serializedValue as string);
            else
                this.WriteProperty(name, serializedValue as XElement);
        }

        /// <summary>
        /// Applies the same default check, but always routes through WriteFlat. The inner
        /// WriteProperty receives defaultValue again and repeats the check.
        /// </summary>
        public void WritePropertyFlat<T>(string propertyName, T value, T defaultValue = default)
        {
            if (!EqualityComparer<T>.Default.Equals(value, defaultValue))
                this.WriteFlat(value, (w, v) => this.WriteProperty(propertyName, v, defaultValue));
        }

        public void WriteAsRange<T>(params T[] values)
        {
            this.WriteRange(values);
        }

        public void WriteRange<T>(IEnumerable<T> values)
        {
            this.WriteRange(values, (w, v) => w.Write(v));
        }

        public void WriteRangeFlat<T>(IEnumerable<T> values)
        {
            this.WriteFlat(values, (w, v) => w.WriteRange(v));
        }

        /// <summary>
        /// A null or empty sequence writes nothing. Otherwise the sequence is written as a range
        /// inside the named property.
        /// </summary>
        public virtual void WritePropertyRange<TEnumerable, TItem>(string propertyName, TEnumerable values)
            where TEnumerable : IEnumerable<TItem>
        {
            if (values != null && values.Any())
                this.WriteProperty(propertyName, values, (w, v) => w.WriteRange(values), null);
        }

        /// <summary>
        /// Same as WritePropertyRange, but wrapped in WriteFlat.
        /// </summary>
        public virtual void WritePropertyRangeFlat<TEnumerable, TItem>(string propertyName, TEnumerable values)
            where TEnumerable : IEnumerable<TItem>
        {
            if (values != null && values.Any())
                this.WriteFlat(values, (w, v) => this.WriteProperty(propertyName, values, (ww, vv) => w.WriteRange(values), null));
        }
    }

}
